/*
 * Help screen with two tabs, help and questions, plus buttons that open popups, web views and
 * other scenes. Awake builds the question list and selects the Help tab. SelectTab changes the
 * selected tab and restyles the tab buttons. Every frame, Update fades each tab panel toward
 * visible or hidden, switching the panel's object on or off at the ends of the fade. When a panel
 * is switched on, Update plays that tab's entry animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHelpPage : csFullSCComponentBase {
	public enum HelpTabTypes {
		Help,
		Question,
		/// <summary>
		/// Count is not a tab. It is used as the loop bound, which gives two tabs.
		/// </summary>
		Count,
	}

	public HelpTabTypes HelpTabType {
		get { return _helpTabType; }
	}

	private const HelpTabTypes kInitTabType = HelpTabTypes.Help;

	private HelpTabTypes _helpTabType;

	Color kTAB_DEFAULT_COLOR = new Color( 1f, 1f, 1f );
	Color kTAB_SELECTED_COLOR = new Color( 0.192f, 0.462f, 0.333f );

	[SerializeField]
	private UIWidget[] _widgetTabBtnDefault;
	[SerializeField]
	private float _tabFadeDuration = 0.1f;
	[SerializeField]
	private UILabel[] _tabBtnLabels;
	[SerializeField]
	private UIPanel[] _tabPanels;

	[SerializeField]
	private csStoryHPLabelCount _labelHPCount;

	[SerializeField]
	private UIScrollView _questionScrollView;
	[SerializeField]
	private UIGrid _questionGrid;

	[SerializeField]
	private GameObject _objStaffRollButton;

	[SerializeField]
	private csHelpHelp _helpHelp;
	[SerializeField]
	private csHelpQuestion _helpQuestion;

	private GameObject helpQuestionObj;

	//==============================================================

	protected override void Awake() {
		base.Awake();

		CreateQuestionList();

		// 初期化
		this._helpTabType = csHelpPage.HelpTabTypes.Help;
		this.UpdateView();
	}

	protected override void Start() {
		base.Start();

		// フェードイン開始
		csMoveSceneAnimation.FadeInAlpha( null );

		// スタッフロール ボタンを出すかをチェックする
		string key = csAssistFunc.EncriptString("kuserkeystaffroll");
		// The staff roll button is active only when the stored key exists. The two negations
		// cancel each other out.
		bool staffRollButton = !PlayerPrefs.HasKey( key );
		if( _objStaffRollButton != null ) {
			_objStaffRollButton.SetActive( !staffRollButton );
		}

		// スクロールビューの内容を更新する
		if( _questionScrollView != null ) {
			_questionScrollView.ResetPosition();
		}
	}

	//==============================================================
	// ■ビュー処理系

	private void CreateQuestionList() {
		// アイテム生成
		if( _questionGrid != null ) {
			// Ten items titled "TITLE" are created, and selecting one calls OnQuestionDetail with
			// that item's index.
			int cnt = 10;
			for( int n=0; n<cnt; n++ ) {
				csHelpQuestionItem item = csHelpQuestionItem.GetItem( _questionGrid.gameObject, n, "TITLE" );
				item.name = "HelpQuestionItem " + n.ToString();
				item.evSelectedItem += OnQuestionDetail;
			}
			_questionGrid.Reposition();
		}
	}

	private void UpdateView() {
		// スクロールビューの内容を更新する
		if( _questionScrollView != null ) {
			_questionScrollView.ResetPosition();
		}
		
		// ボタンのテキストの色、背景の不透明度を変更する
		if( _widgetTabBtnDefault != null ) {
			for( int i=0; i<(int)HelpTabTypes.Count && i < _widgetTabBtnDefault.Length; i++ ) {
				// The selected tab's default background is hidden with alpha 0, and the other tabs
				// keep alpha 1.
				_widgetTabBtnDefault[i].alpha = ( i == (int)_helpTabType ? 0 : 1 );
			}
		}

		// デフォルトの background と背景色を合わせる
		if( _tabBtnLabels != null ) {
			for( int i=0; i<(int)HelpTabTypes.Count && i < _tabBtnLabels.Length; i++ ) {
				_tabBtnLabels[i].color = ( i == (int)_helpTabType ? kTAB_SELECTED_COLOR : kTAB_DEFAULT_COLOR );
			}
		}
	}

	private void Update() {
		for( int i=0; i<(int)HelpTabTypes.Count && i < _tabPanels.Length; i++ ) {
			// 不透明度を操作する
			float currentAlpha = _tabPanels[i].alpha;
			float changeValue = (1.0f/_tabFadeDuration);
			// Alpha moves by the fade rate times the frame time and is clamped to the range 0 to
			// 1. At 60 fps with a rate of 10, each frame adds about 0.167, so a full fade takes
			// about six frames.
			currentAlpha = Mathf.Clamp01( currentAlpha + (i == (int)_helpTabType ? changeValue : -changeValue)*Time.deltaTime );
			_tabPanels[i].alpha = currentAlpha;
			// 不透明度も見て 表示切り替えの処理を行う
			if( currentAlpha == 0 ) {
				if( _tabPanels[i].gameObject.activeSelf ) {
					_tabPanels[i].gameObject.SetActive( false );
				}
				
			} else {
				// The entry animation plays only when a panel goes from inactive to active, so it
				// runs once each time a tab fades in. Index 0 is the help tab and index 1 is the
				// question tab.
				if( !_tabPanels[i].gameObject.activeSelf ) {
					_tabPanels[i].gameObject.SetActive( true );
					if( i == 0 && _helpHelp != null ) {
						_helpHelp.PlayMoveIn();
					} else if( i == 1 && _helpQuestion != null ) {
						_helpQuestion.PlayMoveIn();
					}
				}
			}
		}
	}

	//==============================================================
	// ■処理系

	private void SelectTab( HelpTabTypes tabType ) {
		this._helpTabType = tabType;
		this.UpdateView();
	}

	//==============================================================
	// ■ボタンが押されたら

	#region ボタンゾーン
	public void OnPrev() {
		csMoveSceneAnimation.FadeOutAlpha(
			delegate( csMoveSceneAnimation anim ) {
				GM.MovePrevScene();
			}
		);
	}

	public void OnTabHelp() {
		this.SelectTab( HelpTabTypes.Help );
	}

	public void OnTabQuestion() {
		this.SelectTab( HelpTabTypes.Question );
	}

	public void OnHelp() {
		// タブを選ぶ
		this.SelectTab( HelpTabTypes.Help );
	}

	public void OnHowToPlay() {
		csPopup.showPopup( ePOPUP_TYPE.OK, string.Empty, "OnHowToPlay" );
	}

	public void OnGemHistroy() {
		csGemHistoryPopup.showPopup();
	}

	public void OnTakeOver() {
		csPopup.showPopup( ePOPUP_TYPE.OK, string.Empty, "Hikitsugi" );
	}

	public void OnTermsOfUse() {
		csWebView.ShowTerms();
	}

	public void OnPrivacyPolicy() {
		csWebView.ShowPrivacy();
	}

	/// <summary>
	/// 決済サービスにかんする法律表記
	/// </summary>
	public void OnActOnSettlement() {
		csWebView.ShowShikin();
	}

	/// <summary>
	/// 特定商取引法に基づく表記
	/// </summary>
	public void OnSpecifiedCommercialTransactionsLaw() {
		csWebView.ShowTokusho();
	}

	/// <summary>
	/// データ引き継ぎ
	/// </summary>
	public void OnMoveDevice() {
		csMoveDevicePage.showPage( string.Empty );
	}

	/// <summary>
	/// データ引継ぎ通信前の説明
	/// </summary>
	public void OnMoveDeviceTop() {
		csMoveDeviceTop.showPopup();
	}

	public void OnHeaderRepairHp() {
		// The first callback refreshes the HP countdown from the next recovery time. The second
		// callback moves to the shop scene with money swap data.
		GameHandlerMoney.repairHp( true, () => {
			if( this._labelHPCount != null ) {
				this._labelHPCount.setTargetTime( GM.GameInfo.StatusInfo.NextHPRecoveryDateTime );
				this._labelHPCount.resetLabelStats();
			}
		}, () => {
			csStoryMapMoneySwapData data = new csStoryMapMoneySwapData( csGameManager.SceneState.STORY_MAP, 0, 5 );
			GM.MoveScene( csGameManager.SceneState.SHOP, data );
		} );
	}

	public void OnQuestion() {
		// Both named projects open the Q&A web view. Other projects load the HelpQuestion prefab
		// on the first press and set its panel alpha back to 1 on later presses.
		if( C.kPROJECT == C.PROJECT.DETECT2 ) {
			csWebView.ShowQNA();
		} else if( C.kPROJECT == C.PROJECT.SUMATORI ) {
			csWebView.ShowQNA();
		} else {
			string projectPath = "Help";
			string prefabPath = "HelpQuestion";
			if( this.helpQuestionObj == null ) {
				this.helpQuestionObj = csAssistFunc.LoadTargetProjectPrefab( C.MAINROOT(), projectPath, prefabPath );
			} else {
				UIPanel panel = this.helpQuestionObj.GetComponent< UIPanel >();
				panel.alpha = 1;
			}
		}
	}

	public void OnQuestionDetail( int index ) {
		csPopup.showPopup( ePOPUP_TYPE.OK, string.Empty, "AAAAAAAAAAAAAAAAA : " + index );
	}

	/// <summary>
	/// 復元
	/// </summary>
	public void OnRestore() {
		// 復元フローをスタートさせる
		GM.BuyCoin.restore();
	}

	public void OnStaffRoll() {
		// スタッフロールの画面に移動する
		csSceneSwapData data = new csSceneSwapData( csGameManager.SceneState.HELP, 0, 0 );
		GM.MoveScene( csGameManager.SceneState.STAFF_ROLL, data );
	}

	public void OnTicketExpire() {
		csMoveSceneAnimation.FadeOutAlpha(
			delegate( csMoveSceneAnimation animOut ) {
				// The page is opened with an empty back callback, and the returned page is not
				// used here.
				csDetect2FreeCoinListPage dummy = csDetect2FreeCoinListPage.ShowPage(
					delegate { }
				);

				if( animOut != null ) { animOut.Remove(); }

				csMoveSceneAnimation.FadeInAlpha( null );
			}
		);
	}

	/// <summary>
	/// お問い合わせ
	/// </summary>
	public void OnInquire() {
		csWebView.ShowInformation();
	}
	#endregion
}
