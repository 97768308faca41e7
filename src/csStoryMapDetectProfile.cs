/*
 * Shows the detective's character files as a sorted list, with locked entries replaced by question
 * marks, plus a count of open entries. showProfile loads the page above the current foreground and
 * passes the good-result stage ids to CharFileInfoList. That call decides each entry's lock state,
 * and setData builds and counts the rows from it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The detective's profile: the character files, each open once its stage was cleared with a good
/// result, and how many are open.
/// </summary>
public class csStoryMapDetectProfile : csFullSCComponentBase
{
	private const string kLOCKED_TEXT = "？？？";

	[SerializeField] private UILabel _labelCount;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UILabel _templateItem;

	public static csStoryMapDetectProfile showProfile(List<string> goodStageIdList)
	{
		csStoryMapDetectProfile page = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetectProfile>(C.MAINROOT(), "StoryMap", "StoryMapDetectProfile");
		UIPanel panel = page.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		page.setData(goodStageIdList);
		return page;
	}

	private void setData(List<string> goodStageIdList)
	{
		List<csCharFileInfo> list = C.GM().StrMgr.CharFileInfo.CharFileInfoList(goodStageIdList);
		// Sorting by Sort fixes the row order regardless of the order the list comes in.
		list.Sort((x, y) => { return x.Sort.CompareTo(y.Sort); });

		int openCount = 0;
		_templateItem.gameObject.SetActive(true);
		foreach (csCharFileInfo info in list)
		{
			GameObject obj = NGUITools.AddChild(_grid.gameObject, _templateItem.gameObject);
			// D3 pads the sort number, for example Sort 7 gives "ProfileItem 007".
			obj.name = "ProfileItem " + info.Sort.ToString("D3");
			UILabel label = obj.GetComponent<UILabel>();
			if (info.LockState)
			{
				label.text = kLOCKED_TEXT;
			}
			else
			{
				label.text = info.InfoText;
				openCount++;
			}
		}
		_templateItem.gameObject.SetActive(false);
		_grid.Reposition();

		// Counts only unlocked entries against all of them, so with 4 of 10 open the label reads
		// "4/10".
		_labelCount.text = openCount + "/" + list.Count;
	}

	public void OnClose()
	{
		OnBack();
	}
}
