/*
 * Shows character items spread over swipeable pages and opens a detail list when a cleared
 * character is tapped. Start sets panel depths, links each item to this screen, and requests the
 * user's stage list. The reply marks which items are cleared, and uncleared items are then removed
 * from _personItems, so later navigation indexes only cleared characters. The detail list's left
 * and right events step through _personItems and move the page view to follow. Update keeps the
 * page arrows in line with the centered page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csInformationPerson : MonoBehaviour
{
	#region field

	[SerializeField]
	UIScrollView	_scrollView		= null;


	[SerializeField]
	List<GameObject>				_objPersonPages = null;


	[SerializeField]
	UICenterOnChild					_centerOnChild	= null;

	[SerializeField]
	csStoryMapThiefArrowAnimation	_arrowAnimation	= null;

	[SerializeField]
	UIPanel							_panelArrow		= null;

	[SerializeField]
	List<csInformationPersonItem>	_personItems	= null;

	/// <summary>
	/// Side statuses given to ShowInformationPersion and merged into each character's profile
	/// before it is shown.
	/// </summary>
	List<ThiefSideMasterData>	_sideStatusList = null; 
	#endregion

	void Start()
	{
		int depth = csAssistFunc.getForegroundDepth();
		// The scroll view goes one step above the foreground depth and the arrow panel two steps
		// above it.
		_scrollView.panel.depth = ++depth;
		_panelArrow.depth = ++depth;

		foreach( csInformationPersonItem item in _personItems )
		{
			item.InformationPerson = this;
			item.evItemTouched += evItemTouched;
		}
		sendGetUserStageInfo();
	}

	public void ShowInformationPersion(List<ThiefSideMasterData> sideStatusList)
	{
		_sideStatusList = sideStatusList;
		foreach( GameObject obj in _objPersonPages )
		{
			int delayindex = 0;
			csInformationPersonItem[] comps = obj.GetComponentsInChildren<csInformationPersonItem>();
			foreach( csInformationPersonItem comp in comps )
			{
				// The delay starts from zero on each page and steps by 0.05, e.g. the fourth item
				// on a page waits 0.15.
				comp.MoveInDelay = delayindex * 0.05f;
				comp.PlayMoveIn();
				delayindex ++;
			}
		}
	}


	void Update()
	{
		// Reads pages 0 to 2, so _objPersonPages needs at least three entries. The left arrow is
		// off on the first page and the right arrow is off on the third.
		GameObject centeredObject = _centerOnChild.centeredObject;
		if( centeredObject == _objPersonPages[0])
		{
			_arrowAnimation.LeftEnable = false;
			_arrowAnimation.RightEnable = true;
		}
		else if( centeredObject == _objPersonPages[1])
		{
			_arrowAnimation.LeftEnable = true;
			_arrowAnimation.RightEnable = true;
		}
		else if( centeredObject == _objPersonPages[2])
		{
			_arrowAnimation.LeftEnable = true;
			_arrowAnimation.RightEnable = false;
		}
	}

	void evItemTouched(csInformationPersonItem item)
	{
		if (csThiefCloseButton.IsAnimating) return;

        // Touches are ignored during the close animation, on uncleared items, and when no items
        // remain.
        if( !item.IsClear ) return;

		if( _personItems.Count == 0 ) return;

		item.CheckThisItem();
		item.CharProfileInfo.MergeSideStatuses(_sideStatusList);

		//　詳細の表示
		csInformationPersonList personList = csInformationPersonList.createInstanceFromPrefab( item.CharProfileInfo );
		personList.PersonIndex = _personItems.IndexOf( item );

		// An arrow is on only when a neighbour exists, e.g. with 5 items, index 0 has only the
		// right arrow and index 4 has only the left arrow.
		personList.ArrowAnimation.LeftEnable = (0 <= personList.PersonIndex - 1);
		personList.ArrowAnimation.RightEnable = (personList.PersonIndex + 1 < _personItems.Count );

		personList.evInformationPersonListOnLeft += delegate(csInformationPersonList currentPersonList)
		{
			if( 0 <= currentPersonList.PersonIndex - 1)
			{
				currentPersonList.PersonIndex --;
				csInformationPersonItem leftItem = _personItems[ currentPersonList.PersonIndex ];
                leftItem.CharProfileInfo.MergeSideStatuses(_sideStatusList);
				currentPersonList.UpdateView(leftItem.CharProfileInfo, true );
				currentPersonList.ArrowAnimation.LeftEnable = (0 <= currentPersonList.PersonIndex - 1);
				currentPersonList.ArrowAnimation.RightEnable = (currentPersonList.PersonIndex + 1 < _personItems.Count );
				leftItem.CheckThisItem();
				// The page view follows the selection. It scrolls left when the new item sits on
				// page 0, or on page 1 while page 2 is centered.
				if( _objPersonPages[0] == leftItem.transform.parent.gameObject )
				{
					OnArrowLeft();
				}
				if( _objPersonPages[1] == leftItem.transform.parent.gameObject && _objPersonPages[2] == _centerOnChild.centeredObject )
				{
					OnArrowLeft();
				}
			}
		};
		personList.evInformationPersonListOnRight  += delegate(csInformationPersonList currentPersonList){
			if(  		currentPersonList.PersonIndex + 1 < _personItems.Count )
			{
				currentPersonList.PersonIndex ++;
				csInformationPersonItem rightItem = _personItems[ currentPersonList.PersonIndex ];
                rightItem.CharProfileInfo.MergeSideStatuses(_sideStatusList);
				currentPersonList.UpdateView(rightItem.CharProfileInfo, true );
				currentPersonList.ArrowAnimation.LeftEnable = (0 <= currentPersonList.PersonIndex - 1);
				currentPersonList.ArrowAnimation.RightEnable = (currentPersonList.PersonIndex + 1 < _personItems.Count );
				rightItem.CheckThisItem();
				if( _objPersonPages[0] == rightItem.transform.parent.gameObject )
				{
					OnArrowLeft();
				}
				// Scrolls right when the new item sits on page 1 while page 0 is centered.
				if( _objPersonPages[1] == rightItem.transform.parent.gameObject && _objPersonPages[0] == _centerOnChild.centeredObject )
				{
					OnArrowRight();
				}
			}
		};
    }
	public void OnArrowLeft()
	{
		// When the centered object is not a page, IndexOf gives -1, so nextIndex is -2 and nothing
		// moves. In OnArrowRight the same case gives 0 and centers page 0.
		int nextIndex = _objPersonPages.IndexOf( _centerOnChild.centeredObject ) -1;
		if( 0 <= nextIndex && nextIndex < _objPersonPages.Count )
		{
			_centerOnChild.CenterOn( _objPersonPages[nextIndex].transform );
		}
	}
	public void OnArrowRight()
	{
		int nextIndex = _objPersonPages.IndexOf( _centerOnChild.centeredObject ) +1;
		if( 0 <= nextIndex && nextIndex < _objPersonPages.Count )
		{
			_centerOnChild.CenterOn( _objPersonPages[nextIndex].transform );
		}
	}


	
	void sendGetUserStageInfo()
	{
	    string[] param =
	    {
	    };
        // The request carries no parameters. The cleared stage IDs come back through receiveData.
        C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.MyGetUserStageInfo, gameObject, receiveData);

	}
	
	public bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if( jsonStr == null ||  jsonStr.Equals(string.Empty ))
		{
			return false;
		}

		JSONObject jso = new JSONObject( jsonStr );

		if(jsoUtil.jsoResultCheck(jso))
		{
			switch( type)
			{
				case csNetManager.Url_Type.MyGetUserStageInfo:
				{
					List<string> stageIdList = new List<string>();
					int stage_list_cnt = jsoUtil.jsoIntRead(jso,"res_data", "stage_list_cnt");
					for(int j=0; j<stage_list_cnt; j++)
					{
						string sce_stage_id = jsoUtil.jsoStringRead(jso,"res_data", "stage_list", j,"sce_stage_id");
						stageIdList.Add(sce_stage_id );
					}
					foreach( csInformationPersonItem item in _personItems )
					{
						// Each item decides from the cleared stage IDs whether it is clear, and
						// items that are not clear are then dropped from _personItems.
						item.Show( stageIdList );
					}
					_personItems.RemoveAll(x=>!x.IsClear);
				}
					break;
				default:
					break;
			}
		}
		// Returns false only for a missing or empty reply, and true otherwise even if the result
		// check fails.
		return true;
	}

}
