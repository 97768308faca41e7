using UnityEngine;
using System;
using System.Collections.Generic;

//==============================================================================
/// <summary>
/// シオリ選択ポップ
/// </summary>
//==============================================================================
public class csStorySuspectSelectPop : MonoBehaviour {
	public class csSuspectSelectInfo {
		public string			suspectId;
		public string			link;
		public string			charNo;
	}

	public const string kKEY_OPEN		= "PS_OP";
	public const string kKEY_CLOSE		= "PS_CL";
	public const int kDEPTH_OP			= 500;
	public const int kDEPTH_CL			= 250;

	[SerializeField]
	private GameObject	_contents;
	[SerializeField]
	private UIPanel	_mainPanel;
	[SerializeField]
	private UIPanel	_scrollPanel;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UILabel	_labelName;

	[SerializeField]
	private UILabel	_labelMemo;

	/** ポップ表示中かどうか */
	private bool				_isVisible;
	/** 項目が押せる状態か */
	private bool				_isSelectOn;
	/** 再生したことあるハンチョウの数 */
	private int					_playSuspectCnt;

	public delegate void AniEnd( csStoryAnimation.csSTAniInfo info );
	public event AniEnd evAniEnd;
	/** ハンチョウ再生のアニメー回数制限 */
	private int					_suspectLimit		= 3;
	/** ハンチョウ再生制限数 */
	private int					_suspectMaxCnt		= 6;

	/**
	 * プレハブからInstance生成
	 * 
	 * @param	parent	親
	 * @return	Instanceを返却
	 */
	public static csStorySuspectSelectPop createFromPrefab( GameObject parent) {
		
		string file_name	= "Prefabs/Story/Animation/StorySuspectSelect";
		GameObject obj		= csAssistFunc.LoadResObj( parent, file_name );

		csStorySuspectSelectPop pops = obj.GetComponent<csStorySuspectSelectPop>();
		return pops;
	}
	
	void Awake() {
		// ポップは表示しない
		setPopActive( false );

		// 名前のラベルは非表示にしておく
		_labelName.text = string.Empty;
	}

	/** 
		アニメーション開始 
		@param	animationStr	アニメーションタグ
		@param	row				ストーリー１行データ						
		@param	storyDatas		シナリオ情報
		@param	saveManager		セーブデータ
		@return	true	設定あり 
	*/
	public bool startAnimationStart(
		string				animationStr,
		csStory.RowData		row,
		csStoryDatas		storyDatas,
		csStorySaveManager	saveManager
	) {
		bool flag = false;
		// Only the open tag builds the list; any other tag leaves the popup untouched and returns
		// false so the story moves on to the next row.
		if( animationStr.Equals( kKEY_OPEN ) ) {
			csStoryDatasDetect nakataData = storyDatas as csStoryDatasDetect;
			setList( nakataData, saveManager as csStorySaveManagerDetect );
			// 名前とカンケイの名刺を開く
			openSelectPanel( string.Empty, string.Empty );
			// return true なら「ストーリー進行」を止めて animation の経過を待つ
			// (false なら storyControl.doNextStory() で次の行に進んでしまう。)
		}
		return flag;
	}
	/** 
		アニメーション終了
		@param	animationStr	アニメーションタグ
		@param	row				ストーリー１行データ						
		@param	storyDatas		シナリオ情報
		@param	saveManager		セーブデータ
		@return	true	設定あり 
	*/
	public bool startAnimationFinish(
		string				animationStr,
		csStory.RowData		row,
		csStoryDatas		storyDatas,
		csStorySaveManager	saveManager
	) {
		bool flag = false;
		// The close tag opens the list itself if it is not showing yet, then returns true so the
		// story stops and waits for a selection.
		if( animationStr.Equals( kKEY_CLOSE ) ) {
			if( _isVisible == false ) {
				// 店舗が開かれていない時は「ハンチョウ・こうずみ組一覧」を開く
				startAnimationStart( kKEY_OPEN, row, storyDatas, saveManager );
			}
			// 名刺を押せる状態にする
			setEnableSelectBtn();
			flag = true;
		}

		// return true なら「ストーリー進行」を止めて animation の経過を待つ
		// (false なら storyControl.doNextStory() で次の行に進んでしまう。)
		return flag;
	}
	/** 
		アニメーション終了
		@param	animationStr	アニメーションタグ
		@param	row				ストーリー１行データ						
		@param	storyDatas		シナリオ情報
		@param	saveManager		セーブデータ
		@return	true	設定あり 
	*/
	public bool startAnimationEnd(
		string				animationStr,
		csStory.RowData		row,
		csStoryDatas		storyDatas,
		csStorySaveManager	saveManager
	) {
		// Always false, so an end tag never holds the story.
		bool flag = false;

		return flag;
	}

	/**
	 * リストを作成
	 * 
	 * @param	nakataData		刑事魂シナリオデータ
	 * @param	saveMgrDetect	刑事魂用セーブデータ
	 */
	public void setList( csStoryDatasDetect nakataData, csStorySaveManagerDetect saveMgrDetect ) {
		List<SuspectData>	suspectDataList = nakataData.ListSuspectData;

		// これから話を進めるシオリのidを検出
		string nowSuspectId = string.Empty;

		// 候補を追加
		foreach( SuspectData sData in suspectDataList ) {
			// スレートを登録
			addItems( sData );

			// Ends up holding the id of the last entry, so the play counts and limit below come
			// from that suspect only; with an empty list they keep their previous values.
			nowSuspectId = sData.SuspectId;
		}

		// Reset after all items are added so the scroll view measures the full grid.
		_scrollView.ResetPosition();

		if( !string.IsNullOrEmpty( nowSuspectId ) ) {
			SuspectMasterData sMaster = nakataData.getSuspectMasterData( nowSuspectId );

			_playSuspectCnt	= saveMgrDetect.getSuspectPlayCnt( nowSuspectId );
			_suspectLimit	= sMaster.Limit;
			_suspectMaxCnt	= saveMgrDetect.getSuspectPlayCnt( nowSuspectId );
		}
	}

	/**
	 * シオリ一覧で項目が選択された
	 * 
	 * @param	data	データ
	 */
	private void evTouchSioriItem( SuspectData data ) {
		// 押せる状態の時だけ
		if( _isSelectOn ) {
			// Both branches are empty, so every press while selection is enabled sends the choice,
			// whatever the play count.
			if( _playSuspectCnt < _suspectLimit ) {
				// 通常制限数内の再生なので何もしない
			}
			else
			if( _playSuspectCnt < _suspectMaxCnt ) {
				// 超過注意インフォ
			}

			sendTest( data.SuspectId, data.CharNo.ToString(), data.Link );
		}
	}

	/**
	 * ポップの表示状態を設定
	 * 
	 * @param	flag	true = ポップの表示
	 */
	private void setPopActive( bool flag ) {
		_contents.SetActive( flag );
		_isVisible			= flag;

		// Hiding clears the grid, blocks presses and drops the panels back to the lower depth, so
		// the next open starts from a clean state.
		if( !flag ) {
			// スレートを全て削除
			BetterList< Transform > children = _grid.GetChildList();
			foreach( Transform tran in children ) {
				_grid.RemoveChild( tran );
				Debug.Log( tran.gameObject.name );
				Destroy( tran.gameObject );
				_grid.repositionNow = true;
			}

			// 選択を不可
			_isSelectOn = false;

			// NGUIの優先順位を戻す
			_mainPanel.depth = kDEPTH_CL;
			// The scroll panel sits one above the main panel so the list draws over the popup
			// frame.
			_scrollPanel.depth = ( kDEPTH_CL + 1 );
		}
	}

	/**
	 * シオリ選択パネルを表示
	 * 
	 * @param	name		名前
	 * @param	relation	関係
	 */
	private void openSelectPanel( string name, string relation ) {
		// ポップを表示先頭に表示
		setPopActive( true );
	}

	/**
	 * 項目を押せるステータスに変更
	 */
	private void setEnableSelectBtn() {
		_isSelectOn = true;

		// NGUI優先順位を切替
		_mainPanel.depth = kDEPTH_OP;
		// Raising the depth to 500 and 501 only once presses are allowed lets the list appear
		// above other story layers only while it can be used.
		_scrollPanel.depth = ( kDEPTH_OP + 1 );
	}

	/**
	 * ウィンドウを閉じる
	 */
	private void closeSuspectSelect() {
		_contents.SetActive( false );
	}

	/**
	 * 項目を追加
	 * 
	 * @param	data	データ
	 */
	private void addItems( SuspectData data ) {
		string			file_name = "Prefabs/Story/Animation/StorySuspectSelectItem";
		GameObject		obj = csAssistFunc.LoadResObj( gameObject, file_name );			
		// Items are parented to this object first and then moved into the grid, so removing them
		// from the grid and destroying them clears them all.
		_grid.AddChild( obj.transform, false );
		csStorySuspectSelectItem	sioriItem = obj.GetComponent<csStorySuspectSelectItem>();
		// Subscribed before Init; presses are ignored until setEnableSelectBtn sets _isSelectOn.
		sioriItem.evTouchItem += this.evTouchSioriItem;
		sioriItem.Init( data );
	}

	/**
	 * 選択結果を通知してポップを閉じる
	 * 
	 * @param	suspectId	選択した容疑者のid
	 * @param	charNo		キャラ番号
	 * @param	link		リンク先
	 */
	private void sendTest( string suspectId, string charNo, string link ) {
		// With no listener the popup stays open and nothing is sent, so the story must subscribe
		// to evAniEnd before a selection can close it.
		if( evAniEnd != null ) {
			// ポップを非表示
			setPopActive( false );

			csStoryAnimation.csSTAniInfo info = new csStoryAnimation.csSTAniInfo();
			info.suspectSelectInfo = new csSuspectSelectInfo();
			info.suspectSelectInfo.suspectId	= suspectId;
			info.suspectSelectInfo.link			= link;
			info.suspectSelectInfo.charNo		= charNo;
			// The popup is hidden and its items destroyed before the listener runs, so the
			// listener sees a closed popup.
			evAniEnd( info );
		}
	}
}
