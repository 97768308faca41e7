using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シナリオ制御クラス（再生部）
/// The story scene's root (named "Story"). It takes the loaded scenario from the swap data, reads
/// it row by row through RowData, draws each row through csStoryDraw over the PLAY_PHASE steps,
/// and advances on a tap (OnClick / OnUpdateToStory), after the text when auto play is on, or at
/// once while skip is on. A choice row waits for the select screen. Past the last row the
/// scenario end is sent to the server (csStory.cs) and the edition's handler below moves on.
/// </summary>
public partial class csStory : csSceneBase
{
	//---------------------------------
	// 部品
	//---------------------------------
	[SerializeField]
	private csStoryDraw _draw;
	[SerializeField]
	private csStoryAnimation _storyAni;
	[SerializeField]
	private csStoryUserStatusView _userStatusView;

	private csStoryBgmManager _bgmManager;
	private csStoryUnlockASAtMessage _unlockAS;

	//---------------------------------
	// データ
	//---------------------------------
	private csStoryDatas _storyDatas;
	private csStoryDataManager _dataManager;
	private List<SceneData> _listStoryData = new List<SceneData>();
	private RowData _rowData;
	private csStorySaveManager _saveManager;
	private StoryType _storyType = StoryType.NONE;
	private csReloadStoryManager _moneyReload;
	private string _oldSceneNum = string.Empty;

	private List<int> _debugIdxHistory = new List<int>();
	public List<RowData> _debugRowList = new List<RowData>();

	//---------------------------------
	// 状態
	//---------------------------------
	private bool _isUsedTicket;
	private bool _isPlayText;
	private bool _isStoryReloading;
	private bool _isNetabareMode;

	private PlayType _playType = PlayType.PLAY;
	private PLAY_PHASE _playPhase = PLAY_PHASE.NONE;

	private bool _boolAutoPlay;
	private bool _waitAutoDelay;
	private bool _isAutoDelayUpdateReady;
	private bool _isUpdateToStoryFromButton;
	private bool _isWaitAnimation;
	private bool _isPassedDelayTime;
	private bool _isSelectNow;
	private bool _isFinished;
	private bool _isDoubtEffectNow;
	private bool _isBlurAnimationNow;
	private GameObject _objSelect;

	private const float kSTART_DELAY = 0.5f;
	private const float kAUTO_ROW_DELAY = 0.5f;

	//---------------------------------
	// プロパティ
	//---------------------------------
	public csStoryDraw Draw { get { return _draw; } }
	public RowData Row { get { return _rowData; } }
	public csStoryAnimation StoryAni { get { return _storyAni; } }
	public csStoryUserStatusView UserStatusView { get { return _userStatusView; } }
	public csStorySaveManager SaveMgr { get { return _saveManager; } }
	public List<SceneData> ListStoryData { get { return _listStoryData; } }
	public List<SelectData> ListSelectData { get { return _storyDatas.getSelectList(); } }
	public StoryType StorySceneType { get { return _storyType; } }

	public bool BoolAutoPlayOn { get { return _boolAutoPlay; } }
	public bool IsDrawing { get { return _isPlayText; } }
	/// <summary>
	/// Skip can be used (the skip button shows) while rows are being read.
	/// </summary>
	public bool IsSkip { get { return _isPassedDelayTime && !_isSelectNow && !_isFinished; } }
	public bool IsBlurAnimationNow { get { return _isBlurAnimationNow; } }
	public bool isPassedDelayTime { get { return _isPassedDelayTime; } }
	public bool isDoubtEffectNow { get { return _isDoubtEffectNow; } }
	public bool isFadeNow { get { return _isWaitAnimation; } }
	public bool isSelectNow { get { return _isSelectNow; } }

	public T GetSaveManager<T>() where T : csStorySaveManager
	{
		return _saveManager as T;
	}

	public T GetStoryDatas<T>() where T : csStoryDatas
	{
		return _storyDatas as T;
	}

	//---------------------------------
	// 起動
	//---------------------------------
	protected override void Awake()
	{
		base.Awake();

		switch (C.kPROJECT)
		{
		case C.PROJECT.DETECT:
		case C.PROJECT.DETECT2:
			_rowData = new RowDetectData();
			break;
		case C.PROJECT.SUMATORI:
			_rowData = new RowSumatoriData();
			break;
		default:
			_rowData = new RowData();
			break;
		}
		_rowData.Story = this;
		_saveManager = csStorySaveManager.createSaveManager();

		csStorySwapData swap = (GM != null) ? GM.CheckSwapData<csStorySwapData>() : null;
		if (swap != null)
		{
			_storyDatas = swap.StoryData;
			_dataManager = swap.StoryDataManager;
			_storyType = (StoryType)swap.SceneInitType;
			_isUsedTicket = swap.IsUsedHPTicket;
		}
		if (_storyDatas == null)
		{
			_storyDatas = new csStoryDatas();
		}
		if (_dataManager == null)
		{
			_dataManager = new csStoryDataManager();
		}
		if (_storyType == StoryType.NONE)
		{
			_storyType = StoryType.MAINSTORY;
		}
		_listStoryData = _storyDatas.getDataList();
		SceneData.dataManager = _dataManager;

		_bgmManager = this.gameObject.GetComponent<csStoryBgmManager>();
		if (_bgmManager == null)
		{
			_bgmManager = this.gameObject.AddComponent<csStoryBgmManager>();
		}
		// DETECT2 and SUMATORI: a message may open an another story (t_unlock_as_master).
		if (C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
		{
			_unlockAS = this.gameObject.AddComponent<csStoryUnlockASAtMessage>();
		}

		_userStatusView.Story = this;
		// The header menu's map and history buttons reach the story through its events.
		if (_userStatusView.OptionMenu != null)
		{
			_userStatusView.OptionMenu.evOptionAbort += this.evOptionAbort;
			_userStatusView.OptionMenu.evOptionHistory += this.evOptionHistory;
		}
		_storyAni.evFinishedAnimation += this.evFinishedAnimation;
		_storyAni.evNeedReset += this.evNeedResetDraw;
	}

	protected override void Start()
	{
		base.Start();

		if (GM == null)
		{
			return;
		}
		_boolAutoPlay = GM.GameInfo.AutoPlay;
		_draw.Init(_dataManager);
		GM.StopLoading();

		// 読込済みのシナリオで開始
		this.evCompleteLoad();
	}

	protected override void Update()
	{
		base.Update();

		if (_isPlayText)
		{
			drawSetting();
		}

		if (_isFinished || GM == null)
		{
			return;
		}
		if (!checkUpdateEnable())
		{
			return;
		}

		if (GM.GameInfo.SkipON)
		{
			skipProc();
		}
		else if (_boolAutoPlay && _draw.isTypeEffectDone())
		{
			if (_waitAutoDelay) { updateToStoryForWait(); }
			else { upateAutoToStory(); }
		}
		else if (_waitAutoDelay)
		{
			updateToStoryForWait();
		}
		else
		{
			switch (Row.ControllType)
			{
			case ControllType.AUTOPLAY:
			case ControllType.AUTOPLAY_DISABLE_TOUCH:
			case ControllType.ADD_MESSAGE_DOUBT_FAIL:
				if (_draw.isTypeEffectDone())
				{
					updateAutoSkip(kAUTO_ROW_DELAY);
				}
				break;
			case ControllType.WAIT_CAM_AUTOPLAY:
				updateAutoSkip(kAUTO_ROW_DELAY);
				break;
			case ControllType.WAIT_CAM_AUTOPLAY_NODELAY:
				updateAutoSkip(-1.0f);
				break;
			case ControllType.WAIT_IMG1_AUTOPLAY:
			case ControllType.WAIT_IMG2_AUTOPLAY:
			case ControllType.WAIT_IMG3_AUTOPLAY:
			case ControllType.WAIT_IMG4_AUTOPLAY:
			case ControllType.WAIT_IMG5_AUTOPLAY:
			case ControllType.WAIT_IMG6_AUTOPLAY:
			case ControllType.WAIT_IMG7_AUTOPLAY:
			case ControllType.WAIT_BG1_AUTOPLAY:
			case ControllType.WAIT_BG2_AUTOPLAY:
			case ControllType.WAIT_EF_BG1_AUTOPLAY:
			case ControllType.WAIT_EF_BG2_AUTOPLAY:
			case ControllType.WAIT_EF_CG1_AUTOPLAY:
			case ControllType.WAIT_EF_CG2_AUTOPLAY:
			case ControllType.WAIT_EF_CG3_AUTOPLAY:
			case ControllType.WAIT_EF_CG4_AUTOPLAY:
			case ControllType.WAIT_EF_F1_AUTOPLAY:
			case ControllType.WAIT_EF_F2_AUTOPLAY:
			case ControllType.WAIT_EF_F3_AUTOPLAY:
				if (!_draw.isAnimaationingSsSprite(Row.ControllType))
				{
					updateAutoSkip(kAUTO_ROW_DELAY);
				}
				break;
			default:
				break;
			}
		}
	}

	private void OnDestroy()
	{
		if (_storyAni != null)
		{
			_storyAni.evFinishedAnimation -= this.evFinishedAnimation;
			_storyAni.evNeedReset -= this.evNeedResetDraw;
		}
		if (_userStatusView != null && _userStatusView.OptionMenu != null)
		{
			_userStatusView.OptionMenu.evOptionAbort -= this.evOptionAbort;
			_userStatusView.OptionMenu.evOptionHistory -= this.evOptionHistory;
		}
	}

	private IEnumerator onUpdateToStoryFromStartFunc()
	{
		// Taps count only after the scene has settled.
		_isPassedDelayTime = false;
		yield return new WaitForSeconds(kSTART_DELAY);
		_isPassedDelayTime = true;
	}

	//---------------------------------
	// 入力
	//---------------------------------
	/// <summary>
	/// A tap on the story screen (the collider on this object).
	/// </summary>
	public void OnClick()
	{
		if (!_isPassedDelayTime || _storyAni.isDontShowLabelMode(null))
		{
			if (_storyAni.currentSTAniInfo.isLineMode)
			{
				_storyAni.skipStoryFromStory();
			}
			return;
		}
		OnUpdateToStory();
	}

	/// <summary>
	/// Advance request (csStoryTouchChecker sends it by name).
	/// </summary>
	public void OnUpdateToStory()
	{
		updateToStory();
	}

	/// <summary>
	/// Advance from a button drawn in the row (WAIT_BTN1 rows accept only this).
	/// </summary>
	public void OnUpdateToStoryFromButton(string btnEvent)
	{
		_isUpdateToStoryFromButton = true;
		updateToStory();
	}

	public void finishTypeEffect()
	{
		if (_boolAutoPlay && !_isSelectNow)
		{
			upateAutoToStory();
		}
	}

	public void setSettingAutoPlay(bool isAuto)
	{
		_boolAutoPlay = isAuto;
		if (!isAuto)
		{
			_waitAutoDelay = false;
			_isAutoDelayUpdateReady = false;
		}
	}

	public void evChangedOption(csStoryMenuBase.ToggleOption option)
	{
		_storyAni.evChangedOption(option);
		if (option == csStoryMenuBase.ToggleOption.IsPlay)
		{
			setSettingAutoPlay(GM.GameInfo.AutoPlay);
		}
	}

	/// <summary>
	/// The history is open: auto play and skip stop.
	/// </summary>
	public void evOptionHistory()
	{
		if (GM.GameInfo.SkipON)
		{
			GM.GameInfo.SkipON = false;
			GM.sendRegistedEvent("kobstoryautobtnstatus");
		}
		_waitAutoDelay = false;
		_isAutoDelayUpdateReady = false;
	}

	/// <summary>
	/// Leave the story from the menu; the position is kept.
	/// </summary>
	public void evOptionAbort()
	{
		_saveManager.save();
		OnMoveToHome(false, null);
	}

	public void OnShop()
	{
		_saveManager.save();
		OnMoveToScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.STORY, 0, 0), false);
	}

	public void OnHelp()
	{
		OnMoveToScene(csGameManager.SceneState.HELP, new csSceneSwapData(csGameManager.SceneState.STORY, 0, 0), false);
	}

	/// <summary>
	/// The header's bookmark button: the bookmark menu opens.
	/// </summary>
	public void OnSiori()
	{
		_userStatusView.SioriMenu.OpenMenu(true);
	}

	/// <summary>
	/// Bookmark the current row (its idx) on the server, with the choices taken so far; sioriNo names
	/// the menu's bookmark (siori01..03), which the request does not carry.
	/// </summary>
	public void OnUseSiori(string sioriNo)
	{
		string selectInfo = _saveManager.SelectInfo != null ? _saveManager.SelectInfo : string.Empty;
		string selectLink = _saveManager.SelectLink != null ? _saveManager.SelectLink : string.Empty;
		sendSetSiori(Row.Idx.ToString(), string.Empty, selectInfo, string.Empty, string.Empty, selectLink, string.Empty);
	}

	/// <summary>
	/// Debug: play again from the given row.
	/// </summary>
	public void testJumpAtRowData(RowData row)
	{
		_isPlayText = false;
		_playPhase = PLAY_PHASE.NONE;
		_playType = PlayType.PLAY;
		_rowData.setJumpNextIndex(row.CurrentIndex);
		_draw.resetDrawObjs();
		updateToStory();
	}

	//---------------------------------
	// 判定
	//---------------------------------
	/// <summary>
	/// True when a tap may advance the story now.
	/// </summary>
	public bool checkUpdateEnable()
	{
		if (_isPlayText || _isWaitAnimation || _isSelectNow || _isFinished || _isStoryReloading || _userStatusView.IsOptionOpened)
		{
			return false;
		}
		return checkControllTouchEnable();
	}

	/// <summary>
	/// True when menus and header buttons may act.
	/// </summary>
	public bool checkUpdateActionEnable()
	{
		return _isPassedDelayTime && !_isSelectNow && !_isWaitAnimation && !_isDoubtEffectNow && !_isFinished && !checkPopupShowing();
	}

	/// <summary>
	/// True while the message frames should be visible.
	/// </summary>
	public bool checkMessageEnable()
	{
		return Row != null && Row.IsHaveData && !_isSelectNow && !_isWaitAnimation && !_isFinished;
	}

	public bool checkPopupShowing()
	{
		return FindObjectOfType<csPopup>() != null;
	}

	private bool checkControllTouchEnable()
	{
		if (Row == null)
		{
			return false;
		}

		switch (Row.ControllType)
		{
		case ControllType.WAIT_IMG1:
		case ControllType.WAIT_IMG2:
		case ControllType.WAIT_IMG3:
		case ControllType.WAIT_IMG4:
		case ControllType.WAIT_IMG5:
		case ControllType.WAIT_IMG6:
		case ControllType.WAIT_IMG7:
		case ControllType.WAIT_BG1:
		case ControllType.WAIT_BG2:
		case ControllType.WAIT_EF_BG1:
		case ControllType.WAIT_EF_BG2:
		case ControllType.WAIT_EF_CG1:
		case ControllType.WAIT_EF_CG2:
		case ControllType.WAIT_EF_CG3:
		case ControllType.WAIT_EF_CG4:
		case ControllType.WAIT_EF_F1:
		case ControllType.WAIT_EF_F2:
		case ControllType.WAIT_EF_F3:
		case ControllType.WAIT_IMG1_AUTOPLAY:
		case ControllType.WAIT_IMG2_AUTOPLAY:
		case ControllType.WAIT_IMG3_AUTOPLAY:
		case ControllType.WAIT_IMG4_AUTOPLAY:
		case ControllType.WAIT_IMG5_AUTOPLAY:
		case ControllType.WAIT_IMG6_AUTOPLAY:
		case ControllType.WAIT_IMG7_AUTOPLAY:
		case ControllType.WAIT_BG1_AUTOPLAY:
		case ControllType.WAIT_BG2_AUTOPLAY:
		case ControllType.WAIT_EF_BG1_AUTOPLAY:
		case ControllType.WAIT_EF_BG2_AUTOPLAY:
		case ControllType.WAIT_EF_CG1_AUTOPLAY:
		case ControllType.WAIT_EF_CG2_AUTOPLAY:
		case ControllType.WAIT_EF_CG3_AUTOPLAY:
		case ControllType.WAIT_EF_CG4_AUTOPLAY:
		case ControllType.WAIT_EF_F1_AUTOPLAY:
		case ControllType.WAIT_EF_F2_AUTOPLAY:
		case ControllType.WAIT_EF_F3_AUTOPLAY:
			if (_draw.isAnimaationingSsSprite(Row.ControllType))
			{
				return false;
			}
			break;
		case ControllType.AUTOPLAY_DISABLE_TOUCH:
			if (!_draw.isTypeEffectDone())
			{
				return false;
			}
			break;
		case ControllType.WAIT_BTN1:
			if (!_isUpdateToStoryFromButton)
			{
				return false;
			}
			break;
		default:
			break;
		}
		return true;
	}

	//---------------------------------
	// 進行
	//---------------------------------
	/// <summary>
	/// Advance: a typing row is finished first; otherwise the next row is read and drawn.
	/// </summary>
	private void updateToStory()
	{
		if (!checkUpdateEnable())
		{
			return;
		}
		if (_draw.checkTypeEffect() && !_isPlayText)
		{
			updateToStoryProc();
		}
	}

	private void updateToStoryProc()
	{
		_isUpdateToStoryFromButton = false;
		_waitAutoDelay = false;
		_isAutoDelayUpdateReady = false;

		if (_playType == PlayType.FINISH)
		{
			_playType = PlayType.NONE;
			finishStory();
			return;
		}

		readRow();

		// 先読みデータ
		while (Row.IsHaveData && Row.ControllType == ControllType.SET_DATA)
		{
			setOnlyData();
			readRow();
		}
		while (Row.IsHaveData && Row.ControllType == ControllType.ADD_SKIP_MESSAGE_START)
		{
			setOnlyData();
			_draw.drawLabel();
			readRow();
		}

		if (!Row.IsHaveData)
		{
			_playType = PlayType.NONE;
			finishStory();
			return;
		}

		playText();
	}

	private void readRow()
	{
		_rowData.setCurrentDataFromSceneData(false);
		_rowData.replaceUserNameContent(GM.GameInfo.UserInfo.FirstName, GM.GameInfo.UserInfo.LastName);
		if (_rowData.IsHaveData)
		{
			_debugIdxHistory.Add(_rowData.CurrentIndex);
			_debugRowList.Add(_rowData.getDirectCurrentRow());
		}
	}

	private void setOnlyData()
	{
		_draw.setViews();
		_draw.drawBG();
		_draw.drawEfBg();
		_draw.drawCh();
		_draw.drawEfCg();
		_draw.drawHeroine();
		_draw.drawBtn();
		_draw.drawParticles();
		_draw.drawEffectFront();
		setPage();
	}

	private void playText()
	{
		if (_isPlayText && _playPhase == PLAY_PHASE.NONE)
		{
			return;
		}
		_isPlayText = true;
		_playPhase = PLAY_PHASE.STEP_01_PLAY_01;
	}

	/// <summary>
	/// One drawing step per call, from Update.
	/// </summary>
	private void drawSetting()
	{
		switch (_playPhase)
		{
		case PLAY_PHASE.STEP_01_PLAY_01:
			_draw.setViews();
			_draw.drawBG();
			_draw.drawEfBg();
			_draw.drawCh();
			_draw.drawEfCg();
			_draw.drawHeroine();
			_draw.drawBtn();
			_draw.drawParticles();
			_draw.drawSituation();
			playBgm();

			// The row's animation (fade, monolog, movie...) may make the row wait for its end.
			_isWaitAnimation = _storyAni.startAnimationStart(Row.AnimationStr, Row, _storyDatas, _saveManager, _dataManager);
			_playPhase = PLAY_PHASE.STEP_02_WAIT_CAM;
			break;

		case PLAY_PHASE.STEP_02_WAIT_CAM:
			if (!_isWaitAnimation)
			{
				_playPhase = PLAY_PHASE.STEP_03_PLAY_02;
			}
			break;

		case PLAY_PHASE.STEP_03_PLAY_02:
			_draw.drawEffectFront();
			playSound();
			playVibe();

			_rowData.IsNewRow = false;
			if (_storyAni.isDontShowLabelMode(Row.AnimationStr))
			{
				_draw.hideLabel();
			}
			else if (GM.GameInfo.SkipON)
			{
				_draw.drawLabelNoEffectWriter();
			}
			else
			{
				_draw.drawLabel();
			}

			saveRow();
			if (_unlockAS != null)
			{
				_unlockAS.sendUnlockId(_storyDatas.SceneMasterId, Row.Idx, null);
			}
			setPage();
			_playPhase = PLAY_PHASE.STEP_04_END;
			break;

		case PLAY_PHASE.STEP_04_END:
			_isPlayText = false;
			_playPhase = PLAY_PHASE.NONE;
			break;
		}
	}

	/// <summary>
	/// Reacts to the row's page: a choice shows its select screen, QUIT ends the scenario at the
	/// next advance, anything else chooses the following row.
	/// </summary>
	private void setPage()
	{
		switch (_rowData.Page)
		{
		case PageType.QUIT:
			_playType = PlayType.FINISH;
			break;
		case PageType.SELECT:
		case PageType.SELECT_DOUBT:
		case PageType.SELECT_ROUTE:
			_playType = PlayType.PLAY;
			if (_rowData.IsHaveData && !_rowData.IsNewRow)
			{
				showSelect();
			}
			else
			{
				_rowData.setNextDataFromSceneData();
			}
			break;
		default:
			_playType = PlayType.PLAY;
			_rowData.setNextDataFromSceneData();
			break;
		}
	}

	private void saveRow()
	{
		_saveManager.SceneMasterId = _storyDatas.SceneMasterId;
		_saveManager.setCurrentIdx(Row.Idx.ToString());
		_saveManager.save();
	}

	private void skipProc()
	{
		_draw.checkTypeEffect();
		updateToStory();
	}

	private void updateToStoryForWait()
	{
		if (_isAutoDelayUpdateReady)
		{
			_isAutoDelayUpdateReady = false;
			_waitAutoDelay = false;
			updateToStory();
		}
	}

	private void upateAutoToStory()
	{
		if (_waitAutoDelay)
		{
			return;
		}
		_waitAutoDelay = true;
		StartCoroutine(updateAutoToStoryDelay(GM.GameInfo.CurrentAutoPlaySpeed));
	}

	private void updateAutoSkip(float delay)
	{
		if (_waitAutoDelay)
		{
			return;
		}
		_waitAutoDelay = true;
		StartCoroutine(updateAutoToStoryDelay(delay));
	}

	private IEnumerator updateAutoToStoryDelay(float sec)
	{
		if (sec > 0f)
		{
			yield return new WaitForSeconds(sec);
		}
		else
		{
			yield return null;
		}
		_isAutoDelayUpdateReady = true;
	}

	private void playBgm()
	{
		if (!string.IsNullOrEmpty(Row.Bgm))
		{
			_bgmManager.playBGM(Row.Bgm);
		}
	}

	private void playSound()
	{
		_bgmManager.stopSE();
		if (!string.IsNullOrEmpty(Row.Sound))
		{
			_bgmManager.playSE(Row.Sound);
		}
	}

	private void playVibe()
	{
		if (Row.IsVibe && GM.GameInfo.Vibe)
		{
			_bgmManager.playVib();
		}
	}

	//---------------------------------
	// アニメーション
	//---------------------------------
	private void evFinishedAnimation(csStoryAnimation.csSTAniInfo info)
	{
		_isWaitAnimation = false;

		if (info.IsGoToHome)
		{
			OnMoveToHome(true, null);
			return;
		}
		if (info.autoPlayInfo != null)
		{
			setSettingAutoPlay(info.autoPlayInfo.isAutoPlay);
		}
		if (info.registNameInfo != null)
		{
			_rowData.replaceUserNameContent(info.registNameInfo.firstName, info.registNameInfo.lastName);
		}

		// Line and monolog modes read their rows themselves: each report asks for the next one.
		if (info.isAnotherMode && _playPhase == PLAY_PHASE.NONE)
		{
			updateToStory();
		}
	}

	private void evNeedResetDraw()
	{
		_draw.resetDrawObjs();
	}

	//---------------------------------
	// 選択肢
	//---------------------------------
	private void showSelect()
	{
		List<SelectData> answers = _storyDatas.getSelectList();
		string question = Row.Content;
		_isSelectNow = true;

		if (GM.GameInfo.SkipON)
		{
			GM.GameInfo.SkipON = false;
			GM.sendRegistedEvent("kobstoryautobtnstatus");
		}

		if (C.kPROJECT == C.PROJECT.THIEF)
		{
			csSelectThiefNormal select = csAssistFunc.LoadTargetProjectPrefab<csSelectThiefNormal>(C.MAINROOT(), "Story", "SelectThiefNormal");
			_objSelect = select.gameObject;
			select.evSelectedItem += this.evSelectedItem;
			select.setData(GM.GameInfo.CurrentStoryInfo.SeasonId, question, answers, Row.ActionId);
		}
		else if (Row.Page == PageType.SELECT_ROUTE)
		{
			csSelectMoneyRoute select = csAssistFunc.LoadTargetProjectPrefab<csSelectMoneyRoute>(C.MAINROOT(), "Story", "SelectMoneyRoute");
			_objSelect = select.gameObject;
			select.evSelectedItem += this.evSelectedItem;
			select.setData(question, answers, Row.ActionId);
		}
		else if (Row.Page == PageType.SELECT_DOUBT)
		{
			csSelectMoneyDoubt select = csAssistFunc.LoadTargetProjectPrefab<csSelectMoneyDoubt>(C.MAINROOT(), "Story", "SelectMoneyDoubt");
			_objSelect = select.gameObject;
			select.evSelectedItem += this.evSelectedItem;
			select.setData(question, answers, Row.ActionId);
		}
		else
		{
			csSelectMoneyNormal select = csAssistFunc.LoadTargetProjectPrefab<csSelectMoneyNormal>(C.MAINROOT(), "Story", "SelectMoneyNormal");
			_objSelect = select.gameObject;
			select.evSelectedItem += this.evSelectedItem;
			select.setData(question, answers, Row.ActionId);
		}
	}

	/// <summary>
	/// A choice was taken: it is recorded and the story goes on at its link.
	/// </summary>
	private void evSelectedItem(SelectData data)
	{
		if (_objSelect != null)
		{
			Destroy(_objSelect);
			_objSelect = null;
		}
		_isSelectNow = false;

		if (data != null)
		{
			_saveManager.addSelectInfo(data.localId, data.masterId, data.link);
		}
		if (data != null && !string.IsNullOrEmpty(data.link))
		{
			_rowData.setJumpNextSmallId(data.link);
		}
		else
		{
			_rowData.setNextDataFromSceneData();
		}
		updateToStory();
	}

	//---------------------------------
	// 終了
	//---------------------------------
	/// <summary>
	/// Past the last row: the end of the side story, route, stage or scene goes to the server.
	/// </summary>
	private void finishStory()
	{
		if (_isFinished)
		{
			return;
		}
		_isFinished = true;
		_waitAutoDelay = false;

		if (C.kPROJECT == C.PROJECT.THIEF)
		{
			if (_storyType == StoryType.SIDESTORY)
			{
				this.sendEndSideScene(_storyDatas.SceneMasterId);
			}
			else if (_storyDatas.FirstBadEndFlag)
			{
				// A first bad end offers the return to the choice before it, or its end as it is.
				csFirstBadEndPage page = csFirstBadEndPage.createFromPrefab();
				page.evNextToEndScene = delegate() { Destroy(page.gameObject); this.checkEndScene(); };
			}
			else
			{
				this.checkEndScene();
			}
			return;
		}

		if (_storyDatas.RouteEndFlag)
		{
			this.sendEndRoute();
		}
		else if (_storyDatas.StageEndFlag)
		{
			this.sendEndStage(_rowData.Idx.ToString());
		}
		else
		{
			this.checkEndScene();
		}
	}

	/// <summary>
	/// Toast at the bottom telling that a ticket (coin) was used for this scene.
	/// </summary>
	private void showBottomMessage(bool isUsedTicket)
	{
		if (!isUsedTicket)
		{
			return;
		}
		csBottomMessagePop.IconType icon = (C.kPROJECT == C.PROJECT.THIEF) ? csBottomMessagePop.IconType.ThiefUseCoin : csBottomMessagePop.IconType.KaitouUsedTicket;
		csBottomMessagePop.showMessage(icon, csGameManager.GetString("ST000010"));
	}

	/// <summary>
	/// Reloads the story in this scene (a retry, or the next MONEY scene); callback is the method
	/// of this object that the loader calls when done.
	/// </summary>
	private void loadStory(string callback, bool isDifferenceLoad, string sceMasterId)
	{
		_isStoryReloading = true;
		_isFinished = false;
		_isPlayText = false;
		_isSelectNow = false;
		_isWaitAnimation = false;
		_playPhase = PLAY_PHASE.NONE;
		_playType = PlayType.PLAY;

		if (_moneyReload == null)
		{
			_moneyReload = csAssistFunc.LoadTargetProjectPrefab<csReloadStoryManager>(this.gameObject, "Story", "ReloadStory");
		}
		_moneyReload.Init(_storyType, _storyDatas, _dataManager, this, sceMasterId, callback);
		_moneyReload.loadStory(!isDifferenceLoad, isDifferenceLoad);
	}

	/// <summary>
	/// Images the scenario marked for later are downloaded into the documents folder.
	/// </summary>
	private void startResourcesDownloadStart()
	{
		List<csStoryImageInfo> list = _storyDatas.getAfterDownloadList();
		if (list.Count > 0)
		{
			StartCoroutine(downloadAfterImages(new List<csStoryImageInfo>(list)));
		}
	}

	private IEnumerator downloadAfterImages(List<csStoryImageInfo> list)
	{
		foreach (csStoryImageInfo info in list)
		{
			WWW www = new WWW(info.Url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				string path = ResourcesLoadFromLocal.pathForDocumentsFile(info.Path + info.FilenameWithEx);
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				System.IO.File.WriteAllBytes(path, www.bytes);
			}
		}
	}

	//---------------------------------
	// シーン移動
	//---------------------------------
	/// <summary>
	/// Back to the edition's story map; stageId (when given) is the stage the map shows.
	/// </summary>
	private void OnMoveToHome(bool isRefresh, string stageId)
	{
		stopStory();
		if (C.kPROJECT == C.PROJECT.THIEF)
		{
			csStoryMapThiefSwapData swap = new csStoryMapThiefSwapData(csGameManager.SceneState.STORY, (byte)csStoryMap.InitType.ThiefViaCoverFlowMapPage, 0);
			swap.setData(GM.GameInfo.CurrentStoryInfo.SeasonRouteStageNo);
			if (!string.IsNullOrEmpty(stageId))
			{
				swap.setFocusSide(stageId);
			}
			GM.ClearSceneStack();
			GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swap);
		}
		else if (C.kPROJECT == C.PROJECT.DETECT2 && !string.IsNullOrEmpty(stageId))
		{
			csStoryMapDetectSwapData swap = new csStoryMapDetectSwapData(csGameManager.SceneState.STORY, (byte)csStoryMap.InitType.Detect2FileDetailPage, 0);
			swap.setData(stageId);
			GM.ClearSceneStack();
			GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swap);
		}
		else
		{
			GM.MoveSceneHome();
		}
	}

	private void OnMoveToScene(csGameManager.SceneState state, csSceneSwapData swapData, bool isNoStack)
	{
		stopStory();
		if (isNoStack)
		{
			GM.MoveSceneNoStack(state, swapData);
		}
		else
		{
			GM.MoveScene(state, swapData);
		}
	}

	private void stopStory()
	{
		_isFinished = true;
		_waitAutoDelay = false;
		if (_bgmManager != null)
		{
			_bgmManager.stopSE();
		}
	}

	//---------------------------------
	// エディション別の次処理
	//---------------------------------
	/// <summary>
	/// The scene the server named after the end (jsoParsingSenarioDefaultInfo sets it), or null
	/// when it names none (it is still the scene just played).
	/// </summary>
	private string getNextSceMasterId()
	{
		string next = GM.GameInfo.CurrentStoryInfo.SceMasterId;
		if (string.IsNullOrEmpty(next) || next.Equals(_storyDatas.SceneMasterId))
		{
			return null;
		}
		return next;
	}

	private string getCurrentStageId()
	{
		StoryInfoDetect info = GM.GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		if (info == null)
		{
			return _storyDatas.SceneMasterId;
		}
		return info.ConvertSceMasterIdToStageId(_storyDatas.SceneMasterId);
	}

	private static string stageIdOf(string sceMasterId)
	{
		int len = "00_00_00".Length;
		return sceMasterId.Length >= len ? sceMasterId.Substring(0, len) : sceMasterId;
	}

	/// <summary>
	/// THIEF: the next stage of the season, paid with coins when it costs some.
	/// </summary>
	private void useCoinForThief()
	{
		// A bad end (a named end type other than the good "GG") before the season's end shows the fail result, which
		// offers the stage again.
		if (!_storyDatas.SeasonEndFlag && !string.IsNullOrEmpty(_storyDatas.EndTypeStr) && !_storyDatas.EndTypeStr.Equals("GG"))
		{
			OnMoveToScene(csGameManager.SceneState.STORY_RESULT, new csStoryResultSwapData(csGameManager.SceneState.STORY, 0, 0, csStoryResult.StoryResultType.KaitouFail), true);
			return;
		}
		string next = getNextSceMasterId();
		if (next == null)
		{
			OnMoveToHome(true, null);
			return;
		}
		string stageId = stageIdOf(next);
		int needCoin = GM.GameInfo.CurrentStoryInfo.NeedHPTicket;
		GameHandlerThief.useCoinForStory(needCoin, stageId,
			delegate() { moveThiefStage(next, stageId, needCoin); },
			delegate() { moveThiefStage(next, stageId, needCoin); },
			delegate() { OnMoveToHome(true, null); },
			delegate() { OnMoveToHome(true, null); });
	}

	/// <summary>
	/// THIEF: a stage whose scene is marked for doubts (t_sce_master doubts_flag) starts with its doubt part,
	/// which goes on to the stage's story at its end.
	/// </summary>
	private void moveThiefStage(string sceMasterId, string stageId, int needCoin)
	{
		csDoubtPartKaitouSwapData doubtPart = csLoadStoryManager.doubtPartOf(sceMasterId);
		if (doubtPart != null)
		{
			OnMoveToScene(csGameManager.SceneState.DOUBT_PART, doubtPart, true);
			return;
		}
		GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin);
	}

	/// <summary>
	/// THIEF: the stage picked on the last-chapter popup.
	/// </summary>
	private void useCoinForThiefLastSelect(ThiefStageData data)
	{
		string stageId = data.StageIdFromMasterId;
		int needCoin = data.NeedCoin;
		GameHandlerThief.useCoinForStory(needCoin, stageId,
			delegate() { GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin); },
			delegate() { GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin); },
			delegate() { OnMoveToHome(true, null); },
			delegate() { OnMoveToHome(true, null); });
	}

	/// <summary>
	/// MONEY: the next scene plays in this scene once its tickets are paid.
	/// </summary>
	private void useTicketMoney()
	{
		string next = getNextSceMasterId();
		if (next == null)
		{
			OnMoveToHome(true, null);
			return;
		}
		StoryInfo info = GM.GameInfo.CurrentStoryInfo;
		if (!GameHandlerMoney.useTicket(info.NeedHPTicket, GM.GameInfo.StatusInfo.HP, GM.GameInfo.AutoUseTicket, GM.GameInfo.StatusInfo.Coin,
			delegate() { reloadNextMoney(next, false); },
			delegate() { reloadNextMoney(next, true); },
			delegate() { OnMoveToHome(true, null); }))
		{
			// Too little HP for the next scene: its ready page offers the HP charge before it plays.
			stopStory();
			csReadyStorySwapData ready = new csReadyStorySwapData(csGameManager.SceneState.TOPPAGE, 0, 0);
			ready.MoneyData.setData(next, info.NeedHPTicket, info.StageTitle, info.StageSubTitle, info.SceneSubTitle, info.SceneThumbnail, info.SceneThumbnailUrl, info.SceneThumbnailVer);
			GM.MoveSceneNoStack(csGameManager.SceneState.READY_STORY, ready);
		}
	}

	private void reloadNextMoney(string sceMasterId, bool isUsedTicket)
	{
		_isUsedTicket = isUsedTicket;
		_saveManager.reset();
		this.loadStory("evCompleteLoad", false, sceMasterId);
	}

	/// <summary>
	/// MONEY: a route's end shows its result with the server's clear flag, advice and end animations; a route with
	/// nothing after it ("ED") is the all clear.
	/// </summary>
	private void receiveEndRouteProcMoney(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		string clearFlag = jsoUtil.jsoStringRead(jso, "res_data", "clear_flag");
		string itemTitle = jsoUtil.jsoStringRead(jso, "res_data", "clear_item_title");
		csStoryResultSwapData swap = new csStoryResultSwapData(csGameManager.SceneState.STORY, 0, 0,
			clearFlag.Equals("ED") ? csStoryResult.StoryResultType.MoneyAllClear : csStoryResult.StoryResultType.MoneyPage);
		swap.MoneyData.setData(_storyDatas.SceneMasterId, ((csStoryDatasMoney)_storyDatas).SceEndType,
			jsoUtil.jsoStringRead(jso, "res_data", "end_ani_file"), jsoUtil.jsoStringRead(jso, "res_data", "end_ani"), jsoUtil.jsoStringRead(jso, "res_data", "end_se"),
			jsoUtil.jsoStringRead(jso, "res_data", "advice"), jsoUtil.jsoIntRead(jso, "res_data", "advice_x"), jsoUtil.jsoIntRead(jso, "res_data", "advice_y"),
			jsoUtil.jsoStringRead(jso, "res_data", "advice_img"), jsoUtil.jsoIntRead(jso, "res_data", "advice_img_x"), jsoUtil.jsoIntRead(jso, "res_data", "advice_img_y"),
			jsoUtil.jsoStringRead(jso, "res_data", "advice_bg"), clearFlag, !string.IsNullOrEmpty(itemTitle), itemTitle,
			jsoUtil.jsoStringRead(jso, "res_data", "clear_item_message"), jsoUtil.jsoStringRead(jso, "res_data", "all_end_ani_file"), jsoUtil.jsoStringRead(jso, "res_data", "all_end_ani"));
		OnMoveToScene(csGameManager.SceneState.STORY_RESULT, swap, true);
	}

	private void receiveEndSceneProcDetect(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		string next = getNextSceMasterId();
		if (next == null)
		{
			OnMoveToHome(true, null);
			return;
		}
		stopStory();
		GameHandlerDetect.moveNextStory(csGameManager.SceneState.STORY_MAP, _storyType, next, false, GM.GameInfo.CurrentStoryInfo.NeedHPTicket);
	}

	private void receiveEndSceneProcDetect2(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		string next = getNextSceMasterId();
		if (next == null)
		{
			OnMoveToHome(true, getCurrentStageId());
			return;
		}
		stopStory();
		GameHandlerDetectSec.moveNextStory(csGameManager.SceneState.STORY_MAP, _storyType, next, false);
	}

	private void receiveEndSceneProcSumatori(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		string next = getNextSceMasterId();
		if (next == null)
		{
			OnMoveToHome(true, getCurrentStageId());
			return;
		}
		stopStory();
		GameHandlerSumatori.moveNextStory(csGameManager.SceneState.STORY_MAP, _storyType, next, false);
	}

	private void receiveEndStageProcDetect(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		moveDetectResult(jso);
	}

	/// <summary>
	/// DETECT / DETECT2: a case's ending (a named end type) shows its result: the bad end ("BB") the fail page, whose retry
	/// goes back to the reinvestigation where the server says so (is_retry_reinvestigation), else to the liar selection, any
	/// other the perfect page; with the points, level, scenes read, retry cost and coin offer (recommand_idx) the server
	/// sends. A stage end without one (the story before a liar selection) goes back to the map.
	/// </summary>
	private void moveDetectResult(JSONObject jso)
	{
		if (string.IsNullOrEmpty(_storyDatas.EndTypeStr))
		{
			OnMoveToHome(true, getCurrentStageId());
			return;
		}
		bool isFail = _storyDatas.EndTypeStr.Equals("BB");
		csStoryResultSwapData swap = new csStoryResultSwapData(csGameManager.SceneState.STORY, 0, 0,
			isFail ? csStoryResult.StoryResultType.DetectFail : csStoryResult.StoryResultType.DetectPerfect);
		List<ResultStageData> list = new List<ResultStageData>();
		int count = jsoUtil.jsoIntRead(jso, "res_data", "result_stage_cnt");
		for (int i = 0; i < count; i++)
		{
			list.Add(new ResultStageData(jsoUtil.jsoStringRead(jso, "res_data", "result_stage_list", i, "sce_master_id"),
				jsoUtil.jsoStringRead(jso, "res_data", "result_stage_list", i, "thumbnail")));
		}
		swap.DetectData.setResultData(getCurrentStageId(), jsoUtil.jsoIntRead(jso, "res_data", "add_pt"), jsoUtil.jsoIntRead(jso, "res_data", "cur_pt"),
			jsoUtil.jsoIntRead(jso, "res_data", "add_level"), jsoUtil.jsoIntRead(jso, "res_data", "cur_level"), list,
			jsoUtil.jsoIntRead(jso, "res_data", "need_retry_hp"), jsoUtil.jsoStringRead(jso, "res_data", "is_retry_reinvestigation").Equals("Y"),
			GM.StrMgr.SceSubAttribute.getRecommandCoinDetectInfo(jsoUtil.jsoStringRead(jso, "res_data", "recommand_idx")));
		OnMoveToScene(csGameManager.SceneState.STORY_RESULT, swap, true);
	}

	/// <summary>
	/// DETECT2: a first bad end unlocks the stage end on the server before the map; any other end shows its result.
	/// </summary>
	private void receiveEndStageProcDetect2(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		if (_storyDatas.FirstBadEndFlag)
		{
			this.sendUnlockStageEnd(getCurrentStageId(), this.receiveDataDetect2FirstBadEdResult);
		}
		else
		{
			moveDetectResult(jso);
		}
	}

	private void receiveEndStageProcSumatori(JSONObject jso)
	{
		csGameManager.jsoParsingSenarioDefaultInfo(jso);
		if (_storyDatas.FirstBadEndFlag)
		{
			this.sendUnlockStageEnd(getCurrentStageId(), this.receiveDataSumatoriFirstBadEdResult);
		}
		else if (string.IsNullOrEmpty(_storyDatas.EndTypeStr))
		{
			OnMoveToHome(true, getCurrentStageId());
		}
		else
		{
			moveSumatoriResult(jso);
		}
	}

	/// <summary>
	/// SUMATORI: a file's ending (a named end type) shows the story result with the server's word on the quiz that follows
	/// and the stories the clear opens.
	/// </summary>
	private void moveSumatoriResult(JSONObject jso)
	{
		csStoryResultSwapData swap = new csStoryResultSwapData(csGameManager.SceneState.STORY, 0, 0, csStoryResult.StoryResultType.SumatoriStoryResult);
		csStoryResultSwapData.Sumatori.UnlockASDataWrapper unlock = JsonUtility.FromJson<csStoryResultSwapData.Sumatori.UnlockASDataWrapper>(jsoUtil.jsoStringRead(jso, "res_data"));
		swap.SumatoriData.setResultData(getCurrentStageId(), jsoUtil.jsoStringRead(jso, "res_data", "is_next_quiz").Equals("Y"),
			jsoUtil.jsoIntRead(jso, "res_data", "quiz_play_cnt"), new List<csStoryResultSwapData.Sumatori.UnlockASData>(unlock.as_unlock_list));
		swap.SumatoriData.SceStoryType = _storyType;
		OnMoveToScene(csGameManager.SceneState.STORY_RESULT, swap, true);
	}
}
