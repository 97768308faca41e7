/*
 * Drives the detective story map screen. setData builds _stageDataList from the stage master and
 * requests the user's map state from the server. receiveData writes that state into the same stage
 * objects, picks _pageGroup from the focused stage and builds the item list through evShowPage.
 * The tab buttons change _pageGroup and fade the scroll panel with a tween whose end callback
 * rebuilds the list, while Update mirrors _pageGroup onto the tab objects every frame. Choosing an
 * item opens the play menu, whose start, continue and purchase events come back here and lead into
 * the story or a coin purchase.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------------------------------------
/// <summary>
/// ストーリーマップのページ
/// </summary>
public class csStoryMapDetectMapPage : csFullSCComponentBase
{
	//----------------------------------------------------------------------------
	/// <summary>
	/// ページ情報
	/// </summary>
	public class PageInfo
	{
		//----------------------------------------------------------------------------
		private string _focusSceMasterId = null;

		//----------------------------------------------------------------------------
		private DetectStageData _focusStoryData = null;

		//----------------------------------------------------------------------------
		private int _focusSceSeasonIdNum = -1;

		//----------------------------------------------------------------------------
		private int _focusSceRouteIdNum = -1;

		//----------------------------------------------------------------------------
		private int _focusSceStageIdNum = -1;

		//----------------------------------------------------------------------------
		private int _focusSceSceneIdNum = -1;

		//----------------------------------------------------------------------------
		private int _focusScePartIdNum = -1;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PageInfo(string focusSceMasterId)
		{
			_focusSceMasterId = focusSceMasterId;
			if (!string.IsNullOrEmpty(_focusSceMasterId))
			{
				string[] splitStr = _focusSceMasterId.Split(new[] { '_' });
				// Fewer than five underscore-separated parts, or a null or empty id, leave every
				// number at -1, and parts after the fifth are ignored; e.g. "1_2_3_4_5" gives
				// season 1, route 2, stage 3, scene 4, part 5.
				if (5 <= splitStr.Length)
				{
					_focusSceSeasonIdNum = csAssistFunc.ToInt(splitStr[0]);
					_focusSceRouteIdNum = csAssistFunc.ToInt(splitStr[1]);
					_focusSceStageIdNum = csAssistFunc.ToInt(splitStr[2]);
					_focusSceSceneIdNum = csAssistFunc.ToInt(splitStr[3]);
					_focusScePartIdNum = csAssistFunc.ToInt(splitStr[4]);
				}
			}
		}

		/// <summary>
		/// FocusSceMasterId
		/// </summary>
		public string FocusSceMasterId { get { return _focusSceMasterId; } }

		/// <summary>
		/// シーズンの整数
		/// </summary>
		public int FocusSeasonIdNum { get { return _focusSceSeasonIdNum; } }
		
		/// <summary>
		/// ルートの整数
		/// </summary>
		public int FocusRouteIdNum { get { return _focusSceRouteIdNum;  } }
		
		/// <summary>
		/// ステージの整数
		/// </summary>
		public int FocusStageIdNum { get { return _focusSceStageIdNum; } }
		
		/// <summary>
		/// シーンの整数
		/// </summary>
		public int FocusSceneIdNum { get { return _focusSceSceneIdNum; } }

		/// <summary>
		/// パートの整数
		/// </summary>
		public int FocusPartIdNum { get { return _focusScePartIdNum; } }

		/// <summary>
		/// 選択中のStoryData
		/// </summary>
		public DetectStageData FocusStoryData { get { return _focusStoryData; } set { _focusStoryData = value; } }
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// ページ情報
	/// </summary>
	PageInfo _currentPageInfo = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// ページ情報
	/// </summary>
	public PageInfo CurrentPageInfo{ get { return _currentPageInfo; } }

	//----------------------------------------------------------------------------
	/// <summary>
	/// グリッド
	/// </summary>
	[SerializeField]
	private UIGrid _grid = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// スクロール用スクロールビュー
	/// </summary>
	[SerializeField]
	private UIScrollView _scrollView = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// ハートのカウンター
	/// </summary>
	[SerializeField]
	private csStoryHPLabelCount _labelHPCount = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// ステージをプレイする際のメニュー
	/// </summary>
	[SerializeField]
	private csStoryMapDetectPlayMenu _playMenu = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// お知らせ！
	/// </summary>
	[SerializeField]
	private csNoticeController _noticeController = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 MainOn
	/// </summary>
	[SerializeField]
	private GameObject _objTabMainOn = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 MainOff
	/// </summary>
	[SerializeField]
	private GameObject _objTabMainOff = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 NewMain_Main
	/// </summary>
	[SerializeField]
	private GameObject _objTabNewMain = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 SubOn
	/// </summary>
	[SerializeField]
	private GameObject _objTabSubOn = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 SubOff
	/// </summary>
	[SerializeField]
	private GameObject _objTabSubOff = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// タブの表示 NewSub
	/// </summary>
	[SerializeField]
	private GameObject _objTabNewSub = null;

	//----------------------------------------------------------------------------
	/// <summary>
	/// ページのグループ
	/// </summary>
	private DetectPageGroupKind _pageGroup;

	//----------------------------------------------------------------------------
	/// <summary>
	/// 推理ストーリーリストデータ
	/// </summary>
	private List<DetectStageData> _stageDataList = new List<DetectStageData>();

	/// <summary>
	/// グッドエンドを達成したステージ
	/// </summary>
	private List<string> _goodStageIdList = new List<string>();

	/// <summary>
	/// ページモードの更新
	/// </summary>
	private void Update()
	{
		// Runs every frame, so a _pageGroup change from a tab button, setData or receiveData
		// reaches the tabs by the next frame; each tab's On and Off objects are always set
		// opposite to each other.
		bool isMain = _pageGroup == DetectPageGroupKind.Main;
		_objTabMainOn.SetActive(isMain);
		_objTabMainOff.SetActive(!isMain);
		_objTabSubOn.SetActive(!isMain);
		_objTabSubOff.SetActive(isMain);
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// 起動時のハンドラ
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Primes the HP label once before subscribing, so the next recovery time shows at once
		// instead of after the first countdown ends.
		evFinishedHPCount();
		// After each finished countdown the handler retargets the label to the next recovery time,
		// which keeps the counter cycling.
		_labelHPCount.evFinishedCount += evFinishedHPCount;

		// The play menu only raises these events; launching a stage or buying its coin is decided
		// by the handlers in this class.
		_playMenu.evPlayStart += evPlayStart;
		_playMenu.evPlayContinue += evPlayContinue;
		_playMenu.evPurchase += evPurchase;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// 更新時の開始処理
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// 空き容量チェック
		if (Extras.GetFreeSpaceAtMB() < 200)
		{
			// Shows an OK popup when free storage is under 200 MB; loading continues either way.
			csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("ER000015"));
		}

		// The new-stage badges start hidden; receiveData turns them on for unlocked stages not yet
		// marked as checked.
		_objTabNewMain.SetActive(false);
		_objTabNewSub.SetActive(false);
	}

	/// <summary>
	/// 破棄時のハンドラ
	/// </summary>
	private void OnDestroy()
	{
		// Removes the HP handler so the label cannot call back into this destroyed page.
		_labelHPCount.evFinishedCount -= evFinishedHPCount;
	}

	/// <summary>
	/// データのセット
	/// </summary>
	public void setData(string jumpSceneId = null)
	{
		// ユーザー情報を取得
		sendGetMapUserState();

		// ストーリーデータのリストを生成
		_stageDataList.Clear();
		// receiveData later writes the user state into these same stage objects, so it works on
		// the list built here.
		_stageDataList = GM.StrMgr.SceStage.getDetectStageList();

		// ジャンプ情報をセット
		if (!string.IsNullOrEmpty(jumpSceneId))
		{
			// The focused stage is matched on season, route and stage numbers only; scene and part
			// are parsed but not compared. When nothing matches, FocusStoryData stays null and
			// _pageGroup keeps its previous value.
			_currentPageInfo = new PageInfo(jumpSceneId);
			_currentPageInfo.FocusStoryData = _stageDataList.Find(x => x.SeasonIdNum == _currentPageInfo.FocusSeasonIdNum &&
																	   x.RouteIdNum == _currentPageInfo.FocusRouteIdNum &&
																	   x.StageIdNum == _currentPageInfo.FocusStageIdNum);
			if (_currentPageInfo != null && _currentPageInfo.FocusStoryData != null)
			{
				// receiveData can replace this group with the group of a stage flagged IsFocus.
				_pageGroup = _currentPageInfo.FocusStoryData.PageGroup;
			}
		}
	}

	/// <summary>
	/// 選択中のSeason番号を取得
	/// </summary>
	public int GetFocusSeasonIdNum()
	{
		// Needs setData to have received a jump id, because _currentPageInfo is only created then.
		return _currentPageInfo.FocusSeasonIdNum;
	}

	/// <summary>
	/// 選択中のRoute番号を取得
	/// </summary>
	public int GetFocusRouteIdNum()
	{
		return _currentPageInfo.FocusRouteIdNum;
	}

	/// <summary>
	/// 選択中のStage番号を取得
	/// </summary>
	public int GetFocusStageIdNum()
	{
		return _currentPageInfo.FocusStageIdNum;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// パネルアニメ中か
	/// </summary>
	public bool IsPanelAnimating()
	{
		bool isAnimating = false;
		if (_scrollView != null)
		{
			// Alpha exactly 1 counts as idle. The tab fade drives alpha below 1, and evEnd sets it
			// back to 1, so any other value blocks new tab switches and list rebuilds. Without a
			// scroll view this always reports false.
			isAnimating = _scrollView.panel.alpha != 1.0f;
		}

		return isAnimating;
	}

	/// <summary>
	/// アルファ値のアップデート
	/// </summary>
	private void evUpdate(float v)
	{
		// The tween runs v from 0 to 0.99, so alpha falls from 1 to 0.01 and the panel ends
		// nearly, not fully, transparent.
		_scrollView.panel.alpha = 1.0f - v;
	}

	/// <summary>
	/// アルファ値のアップデート終了
	/// </summary>
	private void evEnd()
	{
		// Alpha must be back at 1 before evShowPage, which refuses to rebuild while
		// IsPanelAnimating is true.
		_scrollView.panel.alpha = 1.0f;
		evShowPage();
	}

	/// <summary>
	/// メインページボタンを押したとき
	/// </summary>
	public void OnMainStory()
	{
		// The Main badge is cleared on every press, even when Main is already shown.
		_objTabNewMain.SetActive(false);

		// Ignored during a fade or when Main is already active. The group changes at once, so
		// Update flips the tabs while the fade runs, and evEnd then rebuilds the list for the new
		// group.
		if (!IsPanelAnimating() && _pageGroup != DetectPageGroupKind.Main)
		{
			_pageGroup = DetectPageGroupKind.Main;

			// Tweens 0 to 0.99 over 0.15 s with linear easing, calling evUpdate on this object for
			// each step and evEnd when finished.
			iTweenManager.PlayWithHashTable(0.0f, 0.99f, 0.15f, 0.0f, "evUpdate", iTween.EaseType.linear.ToString(),
				iTween.LoopType.none, this.gameObject, "evEnd", this.gameObject);
		}
	}

	/// <summary>
	/// サブページボタンを押したとき
	/// </summary>
	public void OnSubStory()
	{
		// Same flow as OnMainStory for the Sub group: the badge is cleared first, and the switch
		// happens only when idle and not already on Sub.
		_objTabNewSub.SetActive(false);

		if (!IsPanelAnimating() && _pageGroup != DetectPageGroupKind.Sub)
		{
			_pageGroup = DetectPageGroupKind.Sub;
			
			iTweenManager.PlayWithHashTable(0.0f, 0.99f, 0.15f, 0.0f, "evUpdate", iTween.EaseType.linear.ToString(),
				iTween.LoopType.none, this.gameObject, "evEnd", this.gameObject);
		}
	}

	/// <summary>
	/// 閉じるボタンを押したとき
	/// </summary>
	public void OnClose()
	{
		GM.MoveSceneHome();
	}

	/// <summary>
	/// 心回復
	/// </summary>
	public void OnHeaderRepairHp()
	{
		// repairHp gets two callbacks: the first retargets and resets the HP counter from the
		// refreshed recovery time, the second moves to the shop with the same swap data that
		// OnHelp and OnShop build.
		GameHandlerMoney.repairHp(true, () =>
		{
			_labelHPCount.setTargetTime( GM.GameInfo.StatusInfo.NextHPRecoveryDateTime );
			_labelHPCount.resetLabelStats();
		}
		, () =>
		{
			csStoryMapMoneySwapData data = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 5);

			GM.MoveScene(csGameManager.SceneState.SHOP, data);
		});
	}

	/// <summary>
	/// ヘルプボタンを押したとき
	/// </summary>
	public void OnHelp()
	{
		csMoveSceneAnimation.FadeOutAlpha((anim) =>
		{
			csStoryMapMoneySwapData data = new csStoryMapMoneySwapData( csGameManager.SceneState.STORY_MAP, 0, 5 );
			GM.MoveScene( csGameManager.SceneState.HELP, data );
		} );
	}

	/// <summary>
	/// プロフィールボタン押したとき
	/// </summary>
	public void OnProfile()
	{
		csMoveSceneAnimation.FadeOutAlpha((anim) =>
		{
			// Unlike the other fades this one stays in the scene. It opens the profile with the
			// good-end stage ids collected in receiveData, then removes the fade object when one
			// was passed.
			csStoryMapDetectProfile.showProfile(_goodStageIdList);
			if (anim != null)
			{
				anim.Remove();
			}
		});
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// ショップボタンを押したとき
	/// </summary>
	public void OnShop()
	{
		csMoveSceneAnimation.FadeOutAlpha((anim) =>
		{
			csStoryMapMoneySwapData data = new csStoryMapMoneySwapData( csGameManager.SceneState.STORY_MAP, 0, 5 );

			GM.MoveScene( csGameManager.SceneState.SHOP, data );
		} );
	}

	/// <summary>
	/// その他ボタンを押したとき
	/// </summary>
	public void OnEtc()
	{
		csStoryOptionMenu menu = csStoryOptionMenu.createSettingInOption( C.MAINROOT() );
	}

	/// <summary>
	/// ブレイクボタンを押したとき
	/// </summary>
	public void OnBreak()
	{
		csMoveSceneAnimation.FadeOutAlpha((anim) =>
		{
			GM.MoveSceneNoStack(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
		}
		);
	}

	/// <summary>
	/// カテゴリボタンを押したとき
	/// </summary>
	public void OnCategory()
	{
		csCategoryPopup.createInstanceFromPrefab();
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// プレイ開始ボタンを押したとき
	/// </summary>
	private void evPlayStart(csStoryMapDetectPlayMenu playMenu, DetectStageData data)
	{
		if (data != null)
		{
			// The tag is PL_STRT_ followed by the stage id and the coin id, with a null or empty
			// id written as empty; e.g. stage "A" with no coin logs "PL_STRT_A_".
			GM.sendMyAnalyticsLog("PL_STRT_" + (!string.IsNullOrEmpty(data.StageID) ? data.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(data.CoinId) ? data.CoinId : string.Empty));
		}
		
		// 念のためにセーブをリセット
		csStorySaveManager saveManager = csStorySaveManager.createSaveManager();
		// Loads any save for this stage and resets it when one exists, so a fresh start cannot
		// pick up old progress; the menu has already asked for confirmation when continuing was
		// possible.
		saveManager.SceneMasterId = data.StageID ;
		if ( saveManager.load() )
		{
			saveManager.reset();
		}
		
		// Starts from the beginning with NeedInitHp as the cost; the three flags are fixed here,
		// while evPlayContinue derives the second and third from NextType.
		GameHandlerDetect.moveToStory(data.StageID, data.NeedInitHp, true, false, false, data.NeedReinvestigationHp);
	}

	/// <summary>
	/// プレイ再開ボタンを押したとき
	/// </summary>
	private void evPlayContinue(csStoryMapDetectPlayMenu playMenu, DetectStageData data)
	{
		if (data != null)
		{
			GM.sendMyAnalyticsLog("PL_CONT_" + (!string.IsNullOrEmpty(data.StageID) ? data.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(data.CoinId) ? data.CoinId : string.Empty));
		}

		// Resumes with NeedHp; the Suspect and Liar flags are true only when NextType equals that
		// kind.
		GameHandlerDetect.moveToStory(data.StageID, data.NeedHp, false, data.NextType == DetectNextType.Suspect, data.NextType == DetectNextType.Liar, data.NeedReinvestigationHp);
	}

	/// <summary>
	/// 購入ボタンを押したとき
	/// </summary>
	private void evPurchase(csStoryMapDetectPlayMenu playMenu, DetectStageData data)
	{
		if (data != null)
		{
			GM.sendMyAnalyticsLog("PL_PURC_" + (!string.IsNullOrEmpty(data.StageID) ? data.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(data.CoinId) ? data.CoinId : string.Empty));
		}

		// Looks up the coin for the stage and starts the purchase. Both result handlers are
		// attached here, and each of them detaches both, so one attempt leaves no handler behind.
		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(data.CoinId);

		GM.BuyCoin.buyCoin(coinInfo.Price, coinInfo.CoinId);
		GM.BuyCoin.evCompleteBuyPop += evCompleteBuy;
		GM.BuyCoin.evInvalidBuyPop += evInvalidBuy;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// 購入完了
	/// </summary>
	private void evCompleteBuy()
	{
		// Marks the menu's stage as bought, then resumes when the menu had continue enabled and
		// otherwise starts fresh, which also resets the stage's save.
		_playMenu.StageData.BuyComplete();

		if (_playMenu.IsContinueEnabled)
		{
			evPlayContinue(_playMenu, _playMenu.StageData);
		}
		else
		{
			evPlayStart(_playMenu, _playMenu.StageData);
		}
		
		// Detaching both handlers keeps a later purchase from running this completion again.
		GM.BuyCoin.evCompleteBuyPop -= evCompleteBuy;
		GM.BuyCoin.evInvalidBuyPop -= evInvalidBuy;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// 購入無効
	/// </summary>
	private void evInvalidBuy()
	{
		GM.BuyCoin.evCompleteBuyPop -= evCompleteBuy;
		GM.BuyCoin.evInvalidBuyPop -= evInvalidBuy;
	}

	/// <summary>
	/// セーブデータをもとにリストの生成
	/// </summary>
	public bool evShowPage()
	{
		// Returns false without rebuilding during a fade; otherwise destroys the old items, builds
		// items for the current group and returns true.
		if (IsPanelAnimating()) { return false; }

		// お話の並びはロードした順に並ぶので、子をすべて破棄する。
		UIGrid list = _grid;
		int numUiList = 0;
		// numUiList counts the destroyed items, so zero means this is the first build. That choice
		// sets the entry delays below and whether the view scrolls to the focused stage.
		foreach (csStoryMapDetectItem item in list.GetComponentsInChildren<csStoryMapDetectItem>())
		{
			// Object.Destroy only takes effect at the end of the frame, so the old items would
			// otherwise stay visible until then.
			item.gameObject.SetActive(false); // 消失するまでにちょっと時間がラグがあるのでここで一度非表示に
			GameObject.Destroy(item.gameObject);
			numUiList++;
		}

		_grid.Reposition();
		_scrollView.ResetPosition();

		{
			csStoryMapDetectItem focusPanel = null;
			{
				var i = 0;
				foreach (var stageData in _stageDataList)
				{
					// 初めて表示する時間にアニメーションを付ける
					float delay = 0.08f;
					// On the first build every item gets 0.15 + 0.08 = 0.23 s. On a rebuild the
					// delay is 0.08 times the item's index within the group, so three items get
					// 0.15, 0.23 and 0.31 s.
					if (numUiList != 0)
					{
						delay *= i; // リセットした時は表示演出を無くす
					}

					// Only stages of the current group become items, and i counts only these, so
					// the stagger follows each item's position within the group.
					if (_pageGroup == stageData.PageGroup)
					{
						var item = csStoryMapDetectItem.getItem(gameObject, stageData, 0.15f + delay);
						// Clicks on the item come back to evItemSelect; the item is destroyed on
						// the next rebuild.
						item.evItemSelect += evItemSelect;

						list.AddChild(item.gameObject.transform);

						// フォーカス
						if (stageData.IsFocus)
						{
							// When several stages are flagged IsFocus, the last one in list order
							// is kept.
							focusPanel = item;
						}

						i++;
					}
				}

				_grid.Reposition();
				_scrollView.ResetPosition();

				_scrollView.panel.alpha = 1.0f; // 前表示したケースに備えて不透明に戻しておこう

				// 情報の追加
				if (numUiList == 0)
				{
					// スクロールビュー初期フォーカス
					if (focusPanel != null)
					{
						// First build only: moves the view by minus the focused item's local x
						// plus its widget width; e.g. x = 900 and width = 200 give -700.
						// RestrictWithinBounds then pulls the view back inside the content.
						var xdiff = -(focusPanel.gameObject.transform.localPosition.x - focusPanel.Widget.width);
						_scrollView.MoveRelative(new Vector3(xdiff, 0));
						_scrollView.RestrictWithinBounds(true);
					}
				}

				return true;
			}
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// アイテムセレクト
	/// </summary>
	public void evItemSelect(DetectStageData data)
	{
		if (data != null)
		{
			// Opens the play menu for this stage and logs PL_OPEN_ with the stage and coin ids, in
			// the same format as the play handlers.
			_playMenu.PlayOpenAnimation(data);
			if (data != null)
			{
				GM.sendMyAnalyticsLog("PL_OPEN_" + (!string.IsNullOrEmpty(data.StageID) ? data.StageID : string.Empty) + "_" + (!string.IsNullOrEmpty(data.CoinId) ? data.CoinId : string.Empty));
			}
		}
	}

	/// <summary>
	/// フォーカスの部分を選択
	/// </summary>
	public void evSelectFocus()
	{
		if (_currentPageInfo != null)
		{
			// Re-selects the stage picked by the jump id; nothing happens without a jump id, and a
			// null FocusStoryData is ignored by evItemSelect.
			evItemSelect(_currentPageInfo.FocusStoryData);
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// ハートカウンター完了時のハンドラ
	/// </summary>
	private void evFinishedHPCount()
	{
		// Runs once in Awake and again after every finished countdown, each time reading the
		// recovery time from the shared status info.
		_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
		_labelHPCount.resetLabelStats();
	}

	/// <summary>
	/// マップユーザー状態取得ＡＰＩ
	/// </summary>
	private void sendGetMapUserState()
	{
		string[] param_data =
		{
		};

		// The request carries no parameters; the response arrives in receiveData with type
		// MyGetMapUserState.
		C.GM().NetMgr.SendPacket( param_data, csNetManager.Url_Type.MyGetMapUserState, this.gameObject, receiveData );
	}
	
	//----------------------------------------------------------------------------
	public bool receiveData( csNetManager.Url_Type type, string jsonStr )
	{
		// Null or empty input returns false. Any other input returns true, even when the result
		// check fails and nothing is updated.
		if ( jsonStr == null || jsonStr.Equals( string.Empty ) ) return false;

		JSONObject json = new JSONObject( jsonStr );

		// 成否判定
		bool isSuccess = jsoUtil.jsoResultCheck( json );
		if ( isSuccess )
		{
			switch ( type )
			{
				case csNetManager.Url_Type.MyGetMapUserState:
					{
						{
							// ポイント
							int dragonPoint = jsoUtil.jsoIntRead(json, "res_data", "pt");

							// レベル
							int dragonLevel = jsoUtil.jsoIntRead(json, "res_data", "level");

							// ステータス情報の更新
							GM.GameInfo.StatusInfo.KitaPoint = dragonPoint;
							GM.GameInfo.StatusInfo.Level = dragonLevel;

							// ログインボーナス情報取得
							string bonusId = jsoUtil.jsoStringRead( json, "res_data", "loginbonus_bonus_id" );
							float dayDiff = jsoUtil.jsoFloatRead( json, "res_data", "loginbonus_daydiff" );
							int dayCount = jsoUtil.jsoIntRead( json, "res_data", "loginbonus_dayscount" );
							string content = jsoUtil.jsoStringRead( json, "res_data", "loginbonus_content" );
							string thumbnail = jsoUtil.jsoStringRead( json, "res_data", "loginbonus_thumbnail" );
							// Flags arrive as strings, and only an exact "Y" counts as true; "y"
							// or "1" are false.
							bool complete = jsoUtil.jsoStringRead( json, "res_data", "loginbonus_complete" ).Equals( "Y" );

							int itemsCount = jsoUtil.jsoIntRead( json, "res_data", "loginbonus_itemscount" );
							int itemsCountBefore = jsoUtil.jsoIntRead( json, "res_data", "loginbonus_itemscount_before" );


							// ログインボーナス情報の更新
							GM.GameInfo.LoginbonusInfo.BonusId = bonusId;
							GM.GameInfo.LoginbonusInfo.Daydiff = dayDiff;
							GM.GameInfo.LoginbonusInfo.DaysCount = dayCount;
							GM.GameInfo.LoginbonusInfo.Content = content;
							GM.GameInfo.LoginbonusInfo.Thumbnail = thumbnail;
							GM.GameInfo.LoginbonusInfo.IsComplete = complete;
							GM.GameInfo.LoginbonusInfo.ItemsCount = itemsCount;
							GM.GameInfo.LoginbonusInfo.ItemsCountBefore = itemsCountBefore;

							string focusStageId = jsoUtil.jsoStringRead(json, "res_data", "focus_stage_id");

							// 情報をセット
							Dictionary<string, List<string>> mapUserStateList = new Dictionary<string, List<string>>();
							_goodStageIdList.Clear();
							// Collects six string fields per stage id in a fixed order (ed type,
							// next type, consumed hp, consumed suspect hp, initial consumed hp,
							// purchased), which are read back by index below. Dictionary.Add
							// throws when a stage id appears twice.
							for (int i = 0, num = jsoUtil.jsoIntRead(json, "res_data", "map_user_list_cnt"); i < num; i++)
							{
								string sceStageId = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "sce_stage_id" );
								string edType = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "ed_type" );
								string nextType = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "next_type" );
								string consumedHp = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "consumed_hp" );
								string consumedSuspectHp = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "consumed_suspect_hp" );
								string initialConsumedHp = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "initial_consumed_hp" );
								string isPurchased = jsoUtil.jsoStringRead( json, "res_data", "map_user_list", i, "is_purchased" );
								bool isGood = jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "good_end_clear").Equals("Y");
								
								// リストに入れ込む
								List<string> dataList = new List<string>();
								dataList.Add( edType );
								dataList.Add( nextType );
								dataList.Add( consumedHp );
								dataList.Add( consumedSuspectHp );
								dataList.Add( initialConsumedHp );
								dataList.Add( isPurchased );
								mapUserStateList.Add(sceStageId, dataList);


								// 綺麗にエンド
								if (isGood)
								{
									// _goodStageIdList is cleared at the start of each response,
									// then passed to every stage and later to the profile screen.
									_goodStageIdList.Add(sceStageId);
								}
							}


							// ユーザー情報をストーリーデータにセット
							foreach (var stageData in _stageDataList)
							{
								if (mapUserStateList.ContainsKey(stageData.StageID))
								{
									List<string> data = mapUserStateList[stageData.StageID];
									// Stages in the response get the server values, with indexes 2
									// to 4 turned into ints and index 5 true only for "Y"; the
									// seventh argument is false here and true for stages missing
									// from the response.
									stageData.setStageUserState(focusStageId, _goodStageIdList, data[0], data[1], csAssistFunc.ToInt(data[2]), csAssistFunc.ToInt(data[3]), false, csAssistFunc.ToInt(data[4]), data[5].Equals("Y"));
								}
								else
								{
									// Stages missing from the response keep their current
									// ConsumedHp and get null ed and next types.
									int consumedHp = stageData.ConsumedHp;
									int consumedSuspectHp = stageData.ConsumedHp;
									stageData.setStageUserState(focusStageId, _goodStageIdList, null, null, consumedHp, 0, true, consumedSuspectHp, false);
								}

								if (stageData.IsFocus)
								{
									// A focused stage sets the page group and overrides any group
									// chosen from setData's jump id; when several are flagged, the
									// last one decides.
									_pageGroup = stageData.PageGroup;
								}
							}

							// ログインボーナス表示
							if (C.GM().GameInfo.LoginbonusInfo.IsLoginBonus)
							{
								// completeLoginBonus is called right after showPopup returns, not
								// from the popup itself.
								csLoginBonusPopup loginBonus = csLoginBonusPopup.showPopup(string.Empty);
								C.GM().GameInfo.LoginbonusInfo.completeLoginBonus();
							}

							// リスト表示
							evShowPage();

							// 新規表示チェック
							StoryInfoDetect storyInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
							foreach (var item in _stageDataList)
							{
								// Locked stages are skipped. Each other stage not yet checked
								// lights its group's new badge and is marked checked at once, so a
								// badge shows for a stage only on the first response that includes
								// it unlocked.
								if (item.Status == DetectClearStatus.Lock) { continue; }

								bool isCheck = storyInfo.getCheckStageItem( item.StageID );
								if (!isCheck)
								{
									// 表示Offリストに話を保存
									if (item.PageGroup == DetectPageGroupKind.Main)
									{
										_objTabNewMain.SetActive(true);
									}
									else if (item.PageGroup == DetectPageGroupKind.Sub)
									{
										_objTabNewSub.SetActive(true);
									}
									
									storyInfo.setCheckStageItem( item.StageID );
								}
							}
						}
					}
					break;
			
			}
		}
			
		return true;
	}
}
