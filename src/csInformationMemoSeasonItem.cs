/*
 * Represents one season entry in the memo screen's season list and reports taps to the memo screen
 * through evInformationMemoSeasonItem. ToEnable and ToDisable switch its selected state, the
 * highlight sprite's alpha and a title sprite name built from the season key. New items start
 * unselected because Init calls ToDisable.
 */
using UnityEngine;

//=============================================================================
//情報画面のメモ一覧 シーズン
//
//=============================================================================
public class csInformationMemoSeasonItem : MonoBehaviour
{
	#region delegate

	public delegate void InformationMemoSeasonItem( csInformationMemoSeasonItem item  );

	#endregion

	#region event

	public event InformationMemoSeasonItem evInformationMemoSeasonItem;

	#endregion

	#region field

	/// <summary>
	/// Appended to the title sprite name when selected, e.g. season "2" uses "txt_memo_story2_on"
	/// and otherwise "txt_memo_story2".
	/// </summary>
	private static string    kSPRITENAME_SEASONITEM_ON = "_on";

    private static string    kSPRITENAME_SEASONITEM = "txt_memo_story";
	
	[SerializeField]
	UISprite				_spriteTitle	= null;

	[SerializeField]
	UISprite				_spriteSelected	= null;

	string					_seasonNum			= string.Empty;
	bool					_isSelected			= false;

	#endregion

	public bool IsSelected
	{
		get { return _isSelected; }
	}

	public string SeasonNum
	{
		get { return _seasonNum; }
	}

	public static csInformationMemoSeasonItem createInstanceFromPrefab(string seasonNum)
	{
		csInformationMemoSeasonItem obj = csAssistFunc.LoadTargetProjectPrefab<csInformationMemoSeasonItem>(
			C.MAINROOT()
			, "Information"
            , "InformationMemoSeasonItem"
			);
		obj.Init(seasonNum);
		return obj;
	}
	
	void Init( string seasonNum )
	{
		_seasonNum = seasonNum;
		// The season key has to be set before ToDisable, because ToDisable builds the sprite name
		// from it.
		ToDisable();
	}
	
	void OnDestroy()
	{
		// Clears subscribers so the destroyed item keeps no reference to the memo screen.
		evInformationMemoSeasonItem = null;
	}
	
	public void ToEnable()
	{
		_isSelected = true;
		_spriteSelected.alpha = 1.0f;

        _spriteTitle.spriteName = kSPRITENAME_SEASONITEM + _seasonNum + kSPRITENAME_SEASONITEM_ON;
        _spriteTitle.MakePixelPerfect();
	}

	public void ToDisable()
	{
		_isSelected = false;
		_spriteSelected.alpha = 0.0f;


        _spriteTitle.spriteName = kSPRITENAME_SEASONITEM + _seasonNum;
        _spriteTitle.MakePixelPerfect();
	}
	public void OnSeasonItemSelected()
	{
		// Only raises the event. Changing the selected state is left to the subscriber.
		if(evInformationMemoSeasonItem != null )evInformationMemoSeasonItem(this);
	}

}
