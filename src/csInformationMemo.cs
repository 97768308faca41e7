/*
 * Shows two scroll lists, one of seasons and one of memos for the selected season, for either the
 * Evidence or the Recall kind. ShowInformationMemo sets the kind, reuses or creates one season
 * item per season key, and selects the first season by name. The season item's event calls
 * evInformationMemoSeasonItem, which refills the pooled memo items with that season's memos. Memos
 * whose unlock stage is not in the cleared-stage list are left out. All memos are loaded once and
 * cached through MemoDictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csInformationMemo : MonoBehaviour
{
	[SerializeField]
	UIScrollView	_seasonScrollView	= null;

	[SerializeField]
	UIGrid			_seasonGrid			= null;

	[SerializeField]
	UIScrollView	_memoScrollView		= null;

	[SerializeField]
	UIGrid			_memoGrid			= null;

   
    [SerializeField]
    UISprite        _spriteTitle        = null;

    public static string kSPRITENAME_EVIDENCE = "txt_memo_title_syogen";
    public static string kSPRITENAME_RECALL = "txt_memo_title_kioku";

    /// <summary>
    /// Season items are kept by season key across calls and are hidden or shown again rather than
    /// destroyed.
    /// </summary>
    Dictionary<string, csInformationMemoSeasonItem> _seasonItemDictionary = new Dictionary<string, csInformationMemoSeasonItem>();
	List<string>									_clearStageIdList	= null;
	Dictionary<csMemoInfo.MemoKind, Dictionary<string, List<csMemoInfo>>> _memoDictionary = null;
	csInformationMemoSeasonItem						_currentSeasonItem	= null;
	/// <summary>
	/// A pool of memo items that grows as needed. Items are hidden and reused when the season
	/// changes.
	/// </summary>
	List<csInformationMemoMemoItem>					_memoItemList		= new List<csInformationMemoMemoItem>();
    csMemoInfo.MemoKind                             _currentMemoType    = csMemoInfo.MemoKind.Evidence;


	public Dictionary<csMemoInfo.MemoKind, Dictionary<string, List<csMemoInfo>>> MemoDictionary
	{
		get
		{
			if(_memoDictionary == null )
			{
				// Loaded lazily on first access and cached for later calls.
				_memoDictionary = C.GM().StrMgr.Memo.GetAllMemo();
			}
			return _memoDictionary;
		}
	}

	public Dictionary<string, List<csMemoInfo>> CurrentDictionary
	{
		get
		{
            // Returns null for any kind other than Evidence or Recall.
            switch( _currentMemoType )
            {
                case csMemoInfo.MemoKind.Evidence:
                    return EvidenceDictionary;
                case csMemoInfo.MemoKind.Recall:
                    return RecallDictionary;
                default:
                    return null;
            }

		}
	}
	public Dictionary<string, List<csMemoInfo>> EvidenceDictionary
	{
		get
		{
			if(MemoDictionary.ContainsKey (csMemoInfo.MemoKind.Evidence ))
			{
				return MemoDictionary[csMemoInfo.MemoKind.Evidence ];
			}
			return null;
		}
	}
	public Dictionary<string, List<csMemoInfo>> RecallDictionary
	{
		get
		{
			if(MemoDictionary.ContainsKey (csMemoInfo.MemoKind.Recall ))
			{
				return MemoDictionary[csMemoInfo.MemoKind.Recall ];
			}
			return null;

		}
	}
	public csInformationMemoSeasonItem CurrentSeasonItem
	{
		get { return _currentSeasonItem; }
	}
	public void ShowInformationMemo(csMemoInfo.MemoKind memoType, List<string> clearStageIdList )
	{
		_clearStageIdList = clearStageIdList;
        _currentMemoType = memoType;
        _spriteTitle.spriteName = (_currentMemoType == csMemoInfo.MemoKind.Evidence) ? kSPRITENAME_EVIDENCE : kSPRITENAME_RECALL;
        _spriteTitle.MakePixelPerfect();

        // The season list goes one step above the foreground depth and the memo list two steps
        // above it.
        int depth = csAssistFunc.getForegroundDepth();
        _seasonScrollView.panel.depth = ++depth;
        _memoScrollView.panel.depth = ++depth;

		if( _currentSeasonItem != null )
		{
			_currentSeasonItem.ToDisable();
			_currentSeasonItem = null;
		}
	    // All existing season items are hidden first, so only seasons present for the current kind
	    // show again below.
	    foreach( string seasonNum in _seasonItemDictionary.Keys )
	    {
			_seasonItemDictionary[seasonNum].gameObject.SetActive(false);
	    }
		Dictionary<string, List<csMemoInfo>> memosDictionary = CurrentDictionary;

		foreach(string seasonNum in memosDictionary.Keys )
		{
			csInformationMemoSeasonItem item = null;
			if(  _seasonItemDictionary.ContainsKey(seasonNum ))
			{
				item = _seasonItemDictionary[seasonNum ];
				item.gameObject.SetActive(true);
			}
			else
			{
				item = csInformationMemoSeasonItem.createInstanceFromPrefab( seasonNum );
				// Padding the key to four digits, e.g. "3" to "0003", lets the name sort below
				// order seasons numerically up to four digits.
				item.name = "InformationMemoSeasonItem" + seasonNum.PadLeft(4,'0');
				item.evInformationMemoSeasonItem += evInformationMemoSeasonItem;
				_seasonGrid.AddChild(item.transform );
				_seasonItemDictionary.Add(seasonNum, item );
			}
		}
		_seasonGrid.Reposition();
		_seasonScrollView.ResetPosition();
		
		BetterList<Transform> list = _seasonGrid.GetChildList();
		if( list != null && 0 < list.size )
		{
			list.Sort( UIGrid.SortByName );
			_currentSeasonItem = list[0].gameObject.GetComponent<csInformationMemoSeasonItem>();
			if( _currentSeasonItem != null )
			{
				// This raises the item's event, which calls evInformationMemoSeasonItem. There
				// _currentSeasonItem is already this item, so it is disabled and then enabled
				// again.
				_currentSeasonItem.OnSeasonItemSelected();
			}
		}
	}

	void evInformationMemoSeasonItem( csInformationMemoSeasonItem item )
	{
		// Needs _currentSeasonItem to be set. ShowInformationMemo sets it before the first
		// selection.
		_currentSeasonItem.ToDisable();
		item.ToEnable();
		_currentSeasonItem = item;
		
		// 非表示
		foreach(csInformationMemoMemoItem memoItem in _memoItemList)
		{
			memoItem.gameObject.SetActive (false);
		}
		string seasonNum = item.SeasonNum;

		Dictionary<string, List<csMemoInfo>> memosDictionary = CurrentDictionary;
		if( memosDictionary.ContainsKey(seasonNum) )
		{
			List<csMemoInfo> infos = memosDictionary[seasonNum]; 
			int itemCount = 0;
			for(int i=0; i<infos.Count; ++i )
			{
				csMemoInfo memoInfo = infos[i];

				// With a null list every memo is shown. Otherwise a memo is skipped when no
				// cleared stage ID equals its UnlockStageId.
				if( _clearStageIdList != null && string.IsNullOrEmpty(_clearStageIdList.Find(x=>x.Equals(memoInfo.UnlockStageId))) )
				{
					continue;
				}

				csInformationMemoMemoItem memoItem = null;
				
				// Pool slots are picked by the memo's position i in the season list, and new items
				// are created only when i is past the end of the pool.
				if( i < _memoItemList.Count )
				{
					memoItem = _memoItemList[i];
					memoItem.gameObject.SetActive (true);
				}
				else
				{
					memoItem = csInformationMemoMemoItem.createInstanceFromPrefab(  );
				    memoItem.name = "InformationMemoMemoItem" + _memoItemList.Count.ToString("0000");
					_memoGrid.AddChild( memoItem.transform );
					_memoItemList.Add( memoItem );
				}
				memoItem.UpdateView( memoInfo );
				// The delay counts only shown memos, e.g. the third shown memo waits 0.2 whatever
				// its position in the list.
				memoItem.MoveInDelay = itemCount * 0.1f;
				memoItem.PlayMoveIn();
				itemCount ++;
			}
		}
		_memoGrid.Reposition();
		_memoScrollView.ResetPosition();
	}
}
