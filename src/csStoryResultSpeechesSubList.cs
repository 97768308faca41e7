/*
 * Builds the list of speeches and turns item taps into a two-step choice. Tapping an unselected
 * item selects it alone, and tapping the selected item again raises evSpeechItemCommitDoubt with
 * its speech. Items come either from pre-placed slots or from a prefab per speech, depending on
 * the project.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryResultSpeechesSubList : MonoBehaviour {
	
	#region -- enum & event -----------------------------------
	
	public delegate void SpeechItemCommitDoubt( csStoryResultSpeechInfo speechInfo );
	
	#endregion
	
	#region -- member variable define -------------------------
	
	[SerializeField] UIGrid				_grid					= null;
	[SerializeField] UIScrollView		_scrollView				= null;
	[SerializeField] GameObject			_emptyObjectBottom		= null;
	[SerializeField] csStoryResultSpeechesSubListItem [] _speechItems = null;

	private List<csStoryResultSpeechesSubListItem> _listItems = new List<csStoryResultSpeechesSubListItem>();
	public event SpeechItemCommitDoubt evSpeechItemCommitDoubt = null;
	#endregion

	private void OnDestroy() {
		this.evSpeechItemCommitDoubt = null;
	}

	public void init(List<csStoryResultSpeechInfo> speechList, int charNo) {
		// For these projects the pre-placed _speechItems slots are filled in order with only the
		// speeches whose CharNo equals charNo; e.g. speeches for characters 2, 1, 1 with charNo 1
		// fill slots 0 and 1. The slot array must hold at least as many slots as there are
		// matching speeches.
		if (C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.DETECT
			|| C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI) {
			int index = 0;
			foreach(csStoryResultSpeechInfo item in speechList) {
				if(charNo == item.CharNo) {
					csStoryResultSpeechesSubListItem listItem = _speechItems[index];
					listItem.init(item);
					listItem.evSelectSpeechItem += delegate(csStoryResultSpeechesSubListItem arg) {
						if(arg.IsSelect) {
							if(this.evSpeechItemCommitDoubt != null) {
								this.evSpeechItemCommitDoubt(arg.SpeechInfo);
							}
						}
						else {
							foreach(var x in _speechItems) {
								x.SetSelect(x == arg);
							}
						}
					};
					listItem.evHintSpeechItem += delegate(csStoryResultSpeechesSubListItem arg) {
						csPopup.showPopupOK(string.Empty, "hint", arg.SpeechInfo.Judgement,
							(key) => {

							});
					};
					++index;
				}
			}
		}
		else {
			// Other projects create one item per speech with no character filtering, then add the
			// empty bottom object last so it ends the grid, and reset the scroll view.
			_listItems.Clear();
			foreach(csStoryResultSpeechInfo item in speechList) {
				addItem(item);
			}
			_grid.AddChild(_emptyObjectBottom.transform, false);
			_scrollView.ResetPosition();
		}
	}
	
	private void addItem(csStoryResultSpeechInfo info)
	{
		string pathPrefab = C.STR_PATH_PREFABS_PROJECT + "/StoryResult/StoryResultSpeechesSubListItem";
		csStoryResultSpeechesSubListItem item = csAssistFunc.LoadResObj(gameObject, pathPrefab).
			GetComponent<csStoryResultSpeechesSubListItem>();
		item.init(info);
		item.evSelectSpeechItem += delegate(csStoryResultSpeechesSubListItem arg) {
			if(arg.IsSelect) {
				if(this.evSpeechItemCommitDoubt != null) {
					this.evSpeechItemCommitDoubt(arg.SpeechInfo);
				}
			}
			else {
				foreach(csStoryResultSpeechesSubListItem i in _listItems) {
					i.SetSelect(i == arg);
				}
			}
		};
		item.evHintSpeechItem += delegate(csStoryResultSpeechesSubListItem arg) {
			csPopup.showPopupOK(string.Empty, "hint", arg.SpeechInfo.Judgement,
				(key) => {
					
				});
		};
		_grid.AddChild(item.gameObject.transform, false);
		_listItems.Add(item);
	}

	public csStoryResultSpeechesSubListItem GetSelectedItem()
	{
		// Searches only _listItems, which only the prefab path fills; with the slot path it
		// returns null.
		return _listItems.Find(x => x.IsSelect);
	}
}
