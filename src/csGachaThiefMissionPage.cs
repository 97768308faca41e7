/*
 * Lists gacha missions whose rewards are stardust tickets, and lets the player claim one or all
 * cleared rewards. Every UpdateView destroys the rows and requests the list again. receiveData
 * rebuilds the rows, counts the claimable missions into GachaMissionCnt and enables the claim-all
 * button when that count is above zero. A claim request sends the mission ids, and its response
 * parses the user items and refreshes the list. On close, evMissionClose passes this page so the
 * caller can read GachaMissionCnt.
 */
using System.Collections.Generic;
using UnityEngine;

public class csGachaThiefMissionPage : csFullSCComponentBase
{
	public delegate void OnMissionClose(csGachaThiefMissionPage missionPage);

	[SerializeField] private UIPanel _panel;
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UIButton _buttonAllMissionClear;
	[SerializeField] private UISprite _spriteAllMissionClear;

	public event OnMissionClose evMissionClose;



	private int _gachaMissionCnt = 0;
	public int GachaMissionCnt { get { return _gachaMissionCnt; } set { _gachaMissionCnt = value; } }


	public static csGachaThiefMissionPage createInstanceFromPrefab()
	{
		csGachaThiefMissionPage instance = csAssistFunc.LoadTargetProjectPrefab<csGachaThiefMissionPage>(C.MAINROOT(), "GachaMainPage", "ThiefMissionPage");
		// Places the page above the current foreground and its scroll view one level higher. For
		// example, a foreground depth of 10 gives a panel depth of 11 and a scroll view depth of
		// 12.
		int panelDepth = csAssistFunc.getForegroundDepth() + 1;
		instance._panel.depth = panelDepth;
		instance._scrollView.panel.depth = ++panelDepth;
		return instance;
	}
	
	protected override void Start()
	{
		base.Start();

		UpdateView();
	}

	protected void OnDestroy()
	{
		evMissionClose = null;
	}

	private void UpdateView()
	{
		csGachaThiefTabMissionItem[] arrayMissionItem = _grid.GetComponentsInChildren< csGachaThiefTabMissionItem >();
		foreach ( csGachaThiefTabMissionItem s in arrayMissionItem ) 
			Destroy( s.gameObject );
		
		_grid.Reposition();
		_scrollView.ResetPosition();

		// The claim-all button stays disabled until a list response reports at least one Clear
		// mission.
		_buttonAllMissionClear.isEnabled = false;
		_spriteAllMissionClear.color = Color.gray;

		sendGachaGetMissionList();
	}
	
	csGachaThiefTabMissionItem AddItem(csGachaMissionInfo info)
	{
		csGachaThiefTabMissionItem item = csGachaThiefTabMissionItem.createInstanceFromPrefab(info);
		// The row name ends with the sort value padded to four digits (7 becomes "0007").
		// receiveData sorts rows by this name, so rows order by cell type name and then by sort
		// number.
		item.gameObject.name = "GachaThiefTabMissionItem" + info.CellTypeName() + info.Sort.ToString("0000");
		
		item.evMissionItemGetTicket += (csGachaThiefTabMissionItem item2) =>
		{
			if ( csThiefCloseButton.IsAnimating )
				return;

			sendGachaMissionClearList( item2.MissionInfo.MissionId );
		};

		_grid.AddChild( item.transform );
		
		return item;
	}
	
	public void OnClose()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;
		
		csMoveSceneAnimation.FadeOutAlpha( ( csMoveSceneAnimation anim ) =>
		{
			// The close event is raised before OnBack, so subscribers can still read
			// GachaMissionCnt from this page.
			if ( evMissionClose != null )
				evMissionClose.Invoke( this );
			
			OnBack();
			csMoveSceneAnimation.FadeInAlpha( null );

			if ( anim != null )
				anim.Remove();
		} );
	}

	public void OnReceiveAll()
	{
		if ( csThiefCloseButton.IsAnimating )
			return;

		List<string> missionIdList = new List<string>();

		csGachaThiefTabMissionItem[] missionItems = _grid.GetComponentsInChildren<csGachaThiefTabMissionItem>();
		foreach ( csGachaThiefTabMissionItem s in missionItems )
		{
			// Only missions that are cleared and not yet received are collected. If none qualify,
			// an empty id string is sent.
			if ( s.MissionInfo.ClearStatus == true && s.MissionInfo.IsReceived == false )
				missionIdList.Add( s.MissionInfo.MissionId );
		}

		sendGachaMissionClearList( missionIdList );
	}


	void sendGachaGetMissionList()
	{
		var strArg = new string[0]{};
		
		C.GM().NetMgr.SendPacket( strArg, csNetManager.Url_Type.GachaGetMissionList, this.gameObject, receiveData );
	}

	void sendGachaMissionClearList( string missionId )
	{
		var strArg = new string[2]
		{ "mission_id", missionId };

		C.GM().NetMgr.SendPacket( strArg, csNetManager.Url_Type.GachaAddMisionReward, this.gameObject, receiveData );
	}

	void sendGachaMissionClearList( List<string> missionIdList )
	{
		string missionIdParam = string.Empty;
		// Joins the ids with ":" and no trailing separator, so ["a","b","c"] becomes "a:b:c". The
		// joined string goes through the same mission_id parameter as a single claim.
		for ( int i = 0 ; i < missionIdList.Count ; i++ )
		{
			string missionId = missionIdList[i];
			missionIdParam += missionId;
			if ( i + 1 < missionIdList.Count )
				missionIdParam += ":";
		}
		sendGachaMissionClearList( missionIdParam );
	}

	bool receiveData( csNetManager.Url_Type type, string jsonStr )
	{
		if ( jsonStr == null || jsonStr.Equals(string.Empty) == true )
		{
			return false;
		}

		JSONObject jsonObj = new JSONObject( jsonStr );
		if ( jsoUtil.jsoResultCheck( jsonObj ) )
		{
			switch ( type )
			{
			case csNetManager.Url_Type.GachaGetMissionList:
			{
				// The count is rebuilt from scratch on each response, so after a claim it reflects
				// only the missions still claimable.
				GachaMissionCnt = 0;
				
				int missionListCnt = jsoUtil.jsoIntRead(jsonObj, "res_data", "mission_list_cnt");
				List<csGachaThiefTabMissionItem> arrayItems = new List<csGachaThiefTabMissionItem>();
				for ( int i = 0 ; i < missionListCnt ; i++ )
				{
					string missionId = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "mission_id");
					string title = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "title");
					string content = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "content");
					string status = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "status");
					string missionType = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "mission_type");
					string missionDetail = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "mission_detail");
					string rewardCnt = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "reward_cnt");
					string sort = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "sort");
					string clear_status = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "clear_status");
					string is_received = jsoUtil.jsoStringRead(jsonObj, "res_data", "mission_list", i, "is_received");
					csGachaMissionInfo info = new csGachaMissionInfo(missionId, title, content, status, missionType,
					                                                 missionDetail, rewardCnt, sort, 
					                                                 clear_status, is_received);
					if ( info.CellType == csGachaMissionInfo.CellTypes.Clear ) 
					{
						GachaMissionCnt += 1;
					}

					// Rows are shown for status R, or for status C when the mission is cleared.
					if ( info.Status == csGachaMissionInfo.StatusTypes.R || ( info.Status == csGachaMissionInfo.StatusTypes.C && info.ClearStatus ) )
					{
						csGachaThiefTabMissionItem item = AddItem(info);
						arrayItems.Add( item );
					}
				}
	
				// After sorting, rows get staggered entry delays of 0.1 seconds each, capped at
				// 0.6. Row 3 waits 0.3 seconds, and every row from the seventh on waits 0.6.
				arrayItems.Sort( (x, y ) => { return string.Compare( x.gameObject.name, y.gameObject.name ); } );
				for ( int i = 0 ; i < arrayItems.Count ; ++i )
				{
					float delay = Mathf.Clamp( i * 0.1f, 0.0f, 0.6f );					
					arrayItems[i].MoveInDelay = delay;
				}

				if ( 0 < GachaMissionCnt )
				{
					_buttonAllMissionClear.isEnabled = true;
					_spriteAllMissionClear.color = Color.white;
				}
				
				_grid.Reposition();
				_scrollView.ResetPosition();
			}
			break;
			case csNetManager.Url_Type.GachaAddMisionReward:
			{
				// Updates the user's items from the reward response, then UpdateView requests the
				// mission list again to redraw it.
				csGameManager.jsoParsingUserItem( jsonObj );
				UpdateView();
			}
			break;
			}
		}
		return true;
	}
}
