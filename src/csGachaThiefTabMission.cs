/*
 * Mission tab of the thief gacha screen. Open destroys the existing cells, greys out the claim-all
 * button and requests the mission list. receiveData builds a cell for each listed mission that
 * passes the status filter, assigns staggered entry delays and enables claim-all when any mission
 * is in the Clear cell type. Claiming sends one mission id, or all claimable ids joined with
 * colons. After a successful claim response the user items are reloaded and Open runs again, which
 * rebuilds the whole list from the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class csGachaThiefTabMission : csGachaThiefTabBase {
	// ■インスペクタから参照
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UIButton _buttonAllMissionClear;
	[SerializeField]
	private UISprite _spriteAllMissionClear;

	// ■Start
	private void Start() {
		// Keeps the scroll view panel drawn one depth above this tab's panel.
		_scrollView.panel.depth = this.Panel.depth + 1;
	}

	//==============================================================
	// ■PageController用
	public override void Open() {
		// リストをクリア
		csGachaThiefTabMissionItem[] items = _grid.GetComponentsInChildren<csGachaThiefTabMissionItem>();
		foreach( csGachaThiefTabMissionItem item in items ) {
			// Old cells are removed so that the next list response does not add duplicates next to
			// them.
			Destroy( item.gameObject );
		}

		_grid.Reposition();
		_scrollView.ResetPosition();

		// Claim-all starts disabled on every Open and is re-enabled only by a list response that
		// contains a Clear mission.
		_buttonAllMissionClear.isEnabled = false;
		_spriteAllMissionClear.color = UnityEngine.Color.gray;

		// サーバからリスト情報を受け取る
		sendGachaGetMissionList();
	}

	// 項目を生成
	private csGachaThiefTabMissionItem AddItem( csGachaMissionInfo info ) {
		csGachaThiefTabMissionItem item = csGachaThiefTabMissionItem.createInstanceFromPrefab( info );
		// 名称を変更
		item.gameObject.name = "GachaThiefTabMissionItem" + info.CellTypeName() + info.Sort.ToString("0000");
		// デリゲート登録
		item.evMissionItemGetTicket += delegate( csGachaThiefTabMissionItem currentItem ) {
			// 演出中はタッチを受け付けない
			if( csThiefCloseButton.IsAnimating ) { return; }

			// サーバにかんするデータを送信
			sendGachaMissionClearList( currentItem.MissionInfo.MissionId );
		};

		_grid.AddChild( item.transform );
		return item;
	}

	//==============================================================

	/// <summary>
	/// クリア表記になっている項目をクリアしにいく
	/// </summary>
	public void OnAllMissionClear() {
		// 演出中はタッチを受け付けない
		if( csThiefCloseButton.IsAnimating ) { return; }

		List<string> missionIdList = new List<string>();

		// 現在生成してあるターゲットを取得
		csGachaThiefTabMissionItem[] items = _grid.GetComponentsInChildren<csGachaThiefTabMissionItem>();
		foreach( csGachaThiefTabMissionItem item in items ) {
			// クリア表記かを判定
			if( item.MissionInfo.ClearStatus && !item.MissionInfo.IsReceived ) {
				missionIdList.Add( item.MissionInfo.MissionId );
			}
		}

		// サーバにかんするデータを送信
		sendGachaMissionClearList( missionIdList );
	}

	//==============================================================
	// ■サーバー通信

	private void sendGachaGetMissionList() {
		string[] request = new string[] {
		};
		C.GM().NetMgr.SendPacket( request, csNetManager.Url_Type.GachaGetMissionList, this.gameObject, this.receiveData );
	}

	private void sendGachaMissionClearList( string missionId ) {
		string[] request = new string[] {
			"mission_id", missionId,
		};
		C.GM().NetMgr.SendPacket( request, csNetManager.Url_Type.GachaAddMisionReward, this.gameObject, this.receiveData );
	}

	private void sendGachaMissionClearList( List<string> missionIdList ) {
		// The ids are joined with ":" separators, with none after the last one. For example,
		// ["12","15","20"] becomes "12:15:20", and an empty list becomes an empty string.
		string missionIds = string.Empty;
		for( int i = 0; i < missionIdList.Count; i++ ) {
			string missionId = missionIdList[i];

			missionIds += missionId;
			if( i + 1 < missionIdList.Count ) {
				missionIds += ":";
			}
		}

		// サーバにかんするデータを送信
		sendGachaMissionClearList( missionIds );
	}

	private bool receiveData( csNetManager.Url_Type type, string jsonStr ) {
		// A null or empty response returns false. A response that fails the result check returns
		// true and changes nothing.
		if( jsonStr == null || jsonStr.Equals( string.Empty ) ) { return false; }

		JSONObject jsoData = new JSONObject( jsonStr );

		if( jsoUtil.jsoResultCheck( jsoData ) == false ) {
			return true;
		}

		switch( type ) {
		case csNetManager.Url_Type.GachaGetMissionList: {
			// クリア項目の数を取得
			int clearCount = 0;

			// 項目を生成
			int cnt = jsoUtil.jsoIntRead( jsoData, "res_data", "mission_list_cnt" );
			List<csGachaThiefTabMissionItem> items = new List<csGachaThiefTabMissionItem>();
			for( int i = 0; i < cnt; i++ ) {
				string missionId = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "mission_id" );                // mission_id
				string title = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "title" );                // title
				string content = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "content" );            // content
				string status = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "status" );                // status
				string mission_type = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "mission_type" );    // mission_type
				string mission_detail = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "mission_detail" );    // mission_detail
				string reward_cnt = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "reward_cnt" );        // reward_cnt
				string sort = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "sort" );        // sort
				string clearStatus = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "clear_status" );        // clear_status
				string isReceived = jsoUtil.jsoStringRead( jsoData, "res_data", "mission_list", i, "is_received" );        // is_received

				// Every mission is counted toward clearCount by cell type before the grid filter
				// below is applied.
				csGachaMissionInfo info = new csGachaMissionInfo(
						missionId, title, content, status, mission_type, mission_detail, reward_cnt, sort, clearStatus, isReceived );

				// クリア関連のものをカウントする
				if( info.CellType == csGachaMissionInfo.CellTypes.Clear ) {
					clearCount++;
				}

				// 消えている項目、終わって欲しいもの以外はグリッドに追加する
				if(
					info.Status == csGachaMissionInfo.StatusTypes.R ||
					info.Status == csGachaMissionInfo.StatusTypes.C &&
					info.ClearStatus
				) {
					// The filter is R, or C with ClearStatus set (&& binds tighter than ||); every
					// other status gets no cell.
					csGachaThiefTabMissionItem item = this.AddItem( info );
					items.Add( item );
				}
			}

			// リストを並び変える
			items.Sort(
				delegate( csGachaThiefTabMissionItem x, csGachaThiefTabMissionItem y ) {
					// Cells are ordered by name, which means by cell type name first and then by
					// the padded sort value. This order decides which cell gets which delay.
					return string.Compare( x.gameObject.name, y.gameObject.name );
				}
			);

			// 並び変えた結果を入れてアニメーションするディレイをつける
			for( int i = 0; i < items.Count; i++ ) {
				// 0.1秒の間隔で出す、最大が6個目の 0.6秒
				float delay = Mathf.Clamp( i * 0.1f, 0, 0.6f );
				items[i].MoveInDelay = delay;
			}

			// クリアな項目があればボタンをつける
			if( 0 < clearCount ) {
				_buttonAllMissionClear.isEnabled = true;
				_spriteAllMissionClear.color = UnityEngine.Color.white;
			}

			// グリッドを並び変える、スクロールビューを再利用する
			_grid.Reposition();
			_scrollView.ResetPosition();

			break;
		}

		case csNetManager.Url_Type.GachaAddMisionReward:
			// チケットを加算する
			csGameManager.jsoParsingUserItem( jsoData );
			
			// 受け取りが成功したので画面を更新する
			this.Open();
			break;
		}

		return true;
	}
}
