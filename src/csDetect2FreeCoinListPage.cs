/*
 * Shows a full-screen page that lists the player's free coin lots and when each one expires.
 * ShowPage loads the prefab under the main root at the foreground depth and places the scroll view
 * one panel above it. Start writes the title with the current free coin count, hides the row
 * template and sends the expiration request. receiveData clones the template once per returned
 * entry, then lays out the grid. OnClose fades out, signals that the page is going back and fades
 * in again.
 */
using UnityEngine;
using System;

public class csDetect2FreeCoinListPage : csFullSCComponentBase {
	[SerializeField]
	private UILabel _labelTitle;
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private GameObject _template;

	public static csDetect2FreeCoinListPage ShowPage( csFullSCComponentBase.BackPrevPage evBackPrevPage = null ) {
		string assetPath = C.STR_PATH_PREFABS_PROJECT + "/Help/Detect2FreeCoinListPage";
		GameObject objParent = C.MAINROOT();
		int depth = csAssistFunc.getForegroundDepth();
		csDetect2FreeCoinListPage page = getComponentFromPrefab( assetPath, objParent, depth ) as csDetect2FreeCoinListPage;
		// The page panel takes the foreground depth and the scroll view panel takes the next one,
		// so rows draw above the page background. For example, a foreground depth of 10 gives the
		// page 10 and the scroll view 11.
		page._scrollView.panel.depth = (depth = depth + 1); // スクロールビューを手前に
		if( evBackPrevPage != null ) { page.evBackPrevPage += evBackPrevPage; }
		return page;
	}

	//==============================================================
	// ■ボタン系

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClose() {
		csMoveSceneAnimation.FadeOutAlpha(
			( csMoveSceneAnimation animOut ) => {
				OnBack();	// 戻ることを通知

				// The fade-out object is removed only after the back notification has run, and the
				// fade-in starts after that.
				if( animOut != null ) { animOut.Remove(); }
				csMoveSceneAnimation.FadeInAlpha( null );
			}
		);
	}

	private csDetect2FreeCoinListPageItem AddItem( int coin, string removedate) {
		// Each row is a clone of the template under the template's own parent, with local layout
		// kept. The clone must be activated because Start deactivates the template.
		GameObject template = GameObject.Instantiate( _template ) as GameObject;
		template.transform.SetParent( _template.transform.parent, false );
		template.gameObject.SetActive( true );

		csDetect2FreeCoinListPageItem gObj = template.GetComponent<csDetect2FreeCoinListPageItem>();
		gObj.SetCoin( coin, removedate );

		return gObj;
	}

	//==============================================================
	// ■Start
	private void Start() {
		// Free 表記をチケットの枚数に変更する
		int coin = GM.GameInfo.StatusInfo.FreeCoin;
		_labelTitle.text = csGameManager.GetString("HE000019").Replace( "@d", coin.ToString() );

		_template.SetActive( false );

		// サーバに問い合わせ
		this.sendGetTicketExpirationDate();
	}

	//==============================================================
	// ■サーバにアクセス

	private void sendGetTicketExpirationDate() {
		string[] request = new string[] {
		};
		GM.NetMgr.SendPacket( request, csNetManager.Url_Type.UserGetTicketExpirationDate, this.gameObject, this.receiveData );
	}

	private bool receiveData( csNetManager.Url_Type type, string jsonStr ) {
		// A null or empty response returns false. A response that fails the result check returns
		// true without adding any rows.
		if( jsonStr == null || jsonStr.Equals( string.Empty ) ) { return false; }

		JSONObject jsoData = new JSONObject( jsonStr );

		if( jsoUtil.jsoResultCheck( jsoData ) == false ) {
			return true;
		}

		switch( type ) {
		case csNetManager.Url_Type.UserGetTicketExpirationDate: {
			int cnt = jsoUtil.jsoIntRead( jsoData, "res_data", "TicketExpirationDate_list_cnt" );
			for( int i = 0; i < cnt; i++ ) {
				int coin = jsoUtil.jsoIntRead( jsoData, "res_data", "TicketExpirationDate_list", i, "coin" );
				string removedate = jsoUtil.jsoStringRead( jsoData, "res_data", "TicketExpirationDate_list", i, "removedate" );

				// リストの内容を追加する
				csDetect2FreeCoinListPageItem item = this.AddItem( coin, removedate );
				// The row index is zero-padded to three digits, so entry 7 is named "Item007".
				item.gameObject.name = "Item" + i.ToString("000");
			}

			// グリッドを並べ直してスクロール位置を戻す
			UIGrid grid = this._scrollView.GetComponentInChildren<UIGrid>();
			grid.Reposition();
			_scrollView.ResetPosition();

			// もし 項目数が多くない場合はスクロールビューを停止する
			if( cnt < 5 ) {
				this._scrollView.enabled = false;
			}
			break; }
		}

		return true;
	}
}
