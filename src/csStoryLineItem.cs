using UnityEngine;

/// <summary>
/// One message on the phone screen of the line mode: the speaker's name and the row's text.
/// </summary>
public class csStoryLineItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelName;
	[SerializeField]
	private UILabel _labelMessage;
	[SerializeField]
	private GameObject _objAlreadyRead;
	[SerializeField]
	private int _height = 100;

	public int height
	{
		get { return _height; }
	}

	public static csStoryLineItem createInstanceFromPrefab(csStory.RowData row, csStoryDataManager dataManager, csStoryLineInitializeInfo info)
	{
		csStoryLineItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryLineItem>(C.MAINROOT(), "Story", "LineItem");
		item.setData(row);
		return item;
	}

	private void setData(csStory.RowData row)
	{
		// A row without a speaker (u_char_no 0) is the player's own message.
		_labelName.text = row.UCharNo > 0 ? C.GM().StrMgr.CharInfo.getName(row.UCharNo.ToString()) : string.Empty;
		_labelMessage.text = row.Content;
		_objAlreadyRead.SetActive(false);
	}

	public void SetAlreadyRead()
	{
		_objAlreadyRead.SetActive(true);
	}
}
