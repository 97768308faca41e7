/*
 * Runs one tutorial script row by row. GetTutorialWithInfo loads the prefab, stores the managers
 * and row list through Init, and sets panel depths. Start then draws the first row. Each advance
 * goes through updateToStory, which checks checkUpdateEnable and then UpdateToStoryCoroutine,
 * which loads the next row. That row either starts playback, which Update then drives through
 * drawSetting, or ends the tutorial by raising evTutorialEnd and destroying the object. Automatic
 * advances pass through two flags, _waitAutoDelay and _isAutoDelayUpdateReady, and a timed
 * coroutine. Popup rows hand control to csTutorialDraw, whose OnFinished advances again.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class csTutorial : MonoBehaviour
{
	/// <summary>
	/// Raised at most once per instance from finishTutorial, just before the GameObject is
	/// destroyed; handlers receive this instance.
	/// </summary>
	public delegate void TutorialEnd(csTutorial tutorial);
	public event TutorialEnd evTutorialEnd;

	/// <summary>
	/// Resource name that GetTutorialWithInfo appends to "Prefabs/Common/" to load the prefab.
	/// </summary>
	public static string kKEY_PREFAB = "Tutorial";
	/// <summary>
	/// Seconds Start waits, after setting up, before clearing IsLoadingTutorial.
	/// </summary>
	private const float _staticLoadingTime = 1f;

	public csGameManager GM
	{
		get
		{
			// Looked up through C.GM() on every read; nothing is cached here.
			return C.GM();
		}
	}

	private csTutorialManager _tutorialManager;
	private csStoryDataManager _storyDataManager;
	private List<SceneData> _listStoryData;

	/// <summary>
	/// Current script row: created empty in Awake, placed on the first row in Start, then moved by
	/// setPage/setJumpPage and UpdateToStoryCoroutine.
	/// </summary>
	private csStory.RowData _rowData;
	public csStory.RowData Row
	{
		get
		{
			return _rowData;
		}
	}

	/// <summary>
	/// True from playText until drawSetting reaches STEP_04_END; while it is true,
	/// checkUpdateEnable refuses every advance.
	/// </summary>
	bool _isPlayText = false;

	/// <summary>
	/// Chosen by setJumpPage from the row's page: PLAY plays the loaded row, and FINISH ends the
	/// tutorial on the next advance.
	/// </summary>
	csStory.PlayType _playType = csStory.PlayType.PLAY;

	/// <summary>
	/// While either skip flag is true, Update calls skipProc on every frame that passes
	/// checkUpdateEnable, advancing one row per such frame.
	/// </summary>
	bool _isSkipToSel;
	bool _isSuperSkip = false;

	/// <summary>
	/// When true, Update starts a delay of GameInfo.CurrentAutoPlaySpeed seconds once typing is
	/// done, then advances.
	/// </summary>
	private bool boolAutoPlay;
	/// <summary>
	/// _waitAutoDelay marks that a delay coroutine is pending, so a second one is not started.
	/// _isAutoDelayUpdateReady is set when that delay ends and is consumed by updateToStoryForWait.
	/// </summary>
	private bool _waitAutoDelay;
	private bool _isAutoDelayUpdateReady;

	/// <summary>
	/// Set only by OnUpdateToStoryFromButton and cleared at the start of UpdateToStoryCoroutine.
	/// WAIT_BTN1 rows need it, so one button press advances at most one row.
	/// </summary>
	private bool _isUpdateToStoryFromButton;

	/// <summary>
	/// Step of drawSetting's state machine for the row being played; NONE when no row is playing.
	/// </summary>
	csStory.PLAY_PHASE _playPhase;

	[SerializeField]
	private csStoryDraw _draw;
	public csStoryDraw Draw
	{
		get
		{
			return _draw;
		}
	}

	[SerializeField]
	private csTutorialDraw _tutorialDraw;
	public csTutorialDraw TutorialDraw
	{
		get
		{
			return _tutorialDraw;
		}
	}

	[SerializeField]
	private UIPanel _panel;
	public UIPanel Panel
	{
		get
		{
			return _panel;
		}
	}

	[SerializeField]
	private UIPanel _panelMessage;
	public UIPanel PanelMessage
	{
		get
		{
			return _panelMessage;
		}
	}

	private csStoryBgmManager _bgmManager;
	/// <summary>
	/// Static and shared: set true in Awake and false only after Start's wait.
	/// </summary>
	public static bool IsLoadingTutorial = false;

	public csTutorial(csTutorialManager tutorialManager, csStoryDataManager storyDataManager, List<SceneData> listStoryData)
	{
		Init(tutorialManager, storyDataManager, listStoryData);
	}

	/// <summary>
	/// チュートリアル作成.
	/// </summary>
	/// <returns>The tutorial.</returns>
	public static csTutorial GetTutorialWithInfo(GameObject parent, csTutorialManager tutorialManager, csStoryDataManager storyDataManager, List<SceneData> listStoryData)
	{
		string path = "Prefabs/Common/" + kKEY_PREFAB;
		
		// The loaded object must carry a csTutorial component; the result is used without a null
		// check.
		GameObject goTutorial = csAssistFunc.LoadResObj(parent, path);
		
		csTutorial tutorial = goTutorial.GetComponent<csTutorial>();

		// Init must run before Unity calls Start, because Start only sets up playback when all
		// three references are non-null.
		tutorial.Init(tutorialManager, storyDataManager, listStoryData);

		// The message panel sits one above the main panel. Example: foreground depth 10 gives
		// Panel 11 and PanelMessage 12.
		int depth = csAssistFunc.getForegroundDepth();
		
		depth++;
		
		tutorial.Panel.depth = depth;
		
		depth++;
		
		tutorial.PanelMessage.depth = depth;
		
		return tutorial;
	}

	private void Init(csTutorialManager tutorialManager, csStoryDataManager storyDataManager, List<SceneData> listStoryData)
	{
		_tutorialManager = tutorialManager;
		_storyDataManager = storyDataManager;
		_listStoryData = listStoryData;
	}

	public void setSettingMessageSpeed(bool isFast)
	{
		// Fast maps to 35, otherwise 20; the value goes straight to _draw.setMessageSpeed.
		int speed = 0;
		if(isFast)
		{
			speed = 35;
		}
		else
		{
			speed = 20;
		}
		setSettingMessageSpeed(speed);
	}

	public void setSettingMessageSpeed(int speed)
	{
		_draw.setMessageSpeed(speed);
	}

	// Use this for initialization
	void Awake()
	{
		// Created in Awake so Row is non-null before Start and before any touch check runs.
		_rowData = new csStory.RowData ();
		_rowData.Story = null;
		
		IsLoadingTutorial = true;
	}

	IEnumerator Start ()
	{
		// If any of these references is missing, no row is played, but IsLoadingTutorial is still
		// cleared after the wait.
		if(GM != null && _tutorialManager != null
		   && _storyDataManager != null && _listStoryData != null)
		{
			// _draw gets its back-reference before Init so its drawing calls can read Row.
			_draw.Tutorial = this;
			_draw.Init(_storyDataManager);

			// スキップ対象の設定
			_draw.updatePositions(GM.StrMgr.TutorialData.ListUsedPosKey);

			// When a popup closes, the story advances without another tap.
			_tutorialDraw.OnFinished = OnTutorialDrawFinished;

			_bgmManager = this.gameObject.GetComponent<csStoryBgmManager>();

			_isPlayText = false;

			// Order matters: setFirstRow positions the row, setPage picks _playType and queues the
			// next data, and OnUpdateToStory then loads and plays it.
			_rowData.setFirstRow(_listStoryData);

			setPage();

			OnUpdateToStory();
		}

		yield return new WaitForSeconds(_staticLoadingTime);

		IsLoadingTutorial = false;
		
		yield break;
	}

	private void finishTutorial()
	{
		// Tutorial終了イベントを通知
		if(evTutorialEnd != null)
		{
			// Handlers run before Destroy is requested, while the object still exists.
			evTutorialEnd(this);
		}

		// チュートリアル破棄
		Destroy(this.gameObject);
	}

	// ページを反映
	public void setPage ()
	{
		setJumpPage(null);
	}

	/// <summary>
	/// A null or empty smallId follows the current page: QUIT sets FINISH and clears
	/// skip-to-selection, while PLAY or any other page queues the next row. A non-empty smallId
	/// jumps to that id and leaves _playType unchanged.
	/// </summary>
	public void setJumpPage(string smallId)
	{
		if(string.IsNullOrEmpty(smallId))
		{
			if(C.IsTutorialDebugLog)
			{
				MyDebug.Log("csTutorial - SetPage - page = " + _rowData.Page + ", idx = " + _rowData.Idx);
			}
			
			switch (_rowData.Page)
			{
			// ストーリーが進行中でないとき、キャンセルを押された時、必然的に文章は読んでいない状態
			case csStory.PageType.QUIT:
				_isSkipToSel = false;
				_playType = csStory.PlayType.FINISH;
				break;
				
			case csStory.PageType.PLAY:
			default:
				_playType = csStory.PlayType.PLAY;
				_rowData.setNextDataFromSceneData();
				break;
			}
		}
		else
		{
			_rowData.setJumpNextSmallId(smallId);
		}
	}//SetPage

	//タイプエフェクトが終わったことを通知する
	public void finishTypeEffect ()
	{
	}//タイプエフェクトが終わったことを通知する

	// チュートリアル表示終了時
	public void OnTutorialDrawFinished()
	{
		updateToStory();
	}

	// スキップ開始時
	public void OnUpdateToStory()
	{
		updateToStory();
	}

	// ボタンからの開始
	public void OnUpdateToStoryFromButton(string btnEvent)
	{
		// The id is read before advancing, so the event carries the id that was current at the
		// press.
		string tutorialMasterId = _tutorialManager.LoadingTutorialMasterInfo.TutorialMasterId;

		// Set before advancing so a WAIT_BTN1 row passes checkControllTouchEnable.
		_isUpdateToStoryFromButton = true;

		OnUpdateToStory();

		// ボタンイベントを送る
		if(!string.IsNullOrEmpty(btnEvent))
		{
			// Sent as "masterId:btnEvent" whether or not the advance above was allowed.
			_tutorialManager.sendBtnEvent(tutorialMasterId + ":" + btnEvent);
		}
	}

	public void updateToStory()
	{
		if(C.IsTutorialDebugLog)
		{
			MyDebug.Log ("update To Story(csTutorial)");
		}

		StopCoroutine("upateAutoToStory");

		// Returns early while a row is playing, a popup is open, or the row's control type blocks
		// input.
		if(!checkUpdateEnable())
		{
			return;
		}

		// 文章を進行
		if (_draw.checkTypeEffect() && !_isPlayText)
		{
			// Runs only when _draw.checkTypeEffect() is true and no row is mid-playback; otherwise
			// the call does nothing beyond logging.
			UpdateToStoryCoroutine();
		}
		else
		{
			if(C.IsTutorialDebugLog)
			{
				MyDebug.Log ("void playText return ...(csTutorial)");
			}
		}
	}

	/// <summary>
	/// 画面をタッチできるか.
	/// </summary>
	/// <returns><c>true</c>, if touch enable was checked, <c>false</c> otherwise.</returns>
	public bool checkUpdateEnable()
	{
		// Playback lock first, then per-row control rules; both must allow the advance.
		if(_isPlayText == true)
		{
			return false;
		}

		if(!checkControllTouchEnable())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 押せるかどうか
	/// </summary>
	/// <returns><c>true</c>, if controll touch enable was checked, <c>false</c> otherwise.</returns>
	private bool checkControllTouchEnable()
	{
		if (Row == null)
		{
			Debug.Log ("Row NULL!!");
			return false;
		}

		// チュートリアル描画中は操作不能
		if(_tutorialDraw.IsDrawing)
		{
			return false;
		}

		// Image, background and effect waits block while their sprite animates. Camera waits never
		// block. AUTOPLAY_DISABLE_TOUCH blocks until typing ends. WAIT_BTN1 accepts only
		// button-driven advances. Any other type is allowed.
		switch (Row.ControllType)
		{
		case csStory.ControllType.WAIT_IMG1:
		case csStory.ControllType.WAIT_IMG2:
		case csStory.ControllType.WAIT_IMG3:
		case csStory.ControllType.WAIT_IMG4:
		case csStory.ControllType.WAIT_IMG5:
		case csStory.ControllType.WAIT_IMG6:
		case csStory.ControllType.WAIT_IMG7:
		case csStory.ControllType.WAIT_BG1:
		case csStory.ControllType.WAIT_BG2:
		case csStory.ControllType.WAIT_EF_BG1:
		case csStory.ControllType.WAIT_EF_BG2:
		case csStory.ControllType.WAIT_EF_CG1:
		case csStory.ControllType.WAIT_EF_CG2:
		case csStory.ControllType.WAIT_EF_CG3:
		case csStory.ControllType.WAIT_EF_CG4:
		case csStory.ControllType.WAIT_EF_F1:
		case csStory.ControllType.WAIT_EF_F2:
		case csStory.ControllType.WAIT_EF_F3:
		case csStory.ControllType.WAIT_IMG1_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG2_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG3_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG4_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG5_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG6_AUTOPLAY:
		case csStory.ControllType.WAIT_IMG7_AUTOPLAY:
		case csStory.ControllType.WAIT_BG1_AUTOPLAY:
		case csStory.ControllType.WAIT_BG2_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_BG1_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_BG2_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_CG1_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_CG2_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_CG3_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_CG4_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_F1_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_F2_AUTOPLAY:
		case csStory.ControllType.WAIT_EF_F3_AUTOPLAY:
			// アニメーション中なら押せない
			if(_draw.isAnimaationingSsSprite(Row.ControllType))
			{
				return false;
			}
			break;
		case csStory.ControllType.WAIT_CAM:
		case csStory.ControllType.WAIT_CAM_AUTOPLAY:
		case csStory.ControllType.WAIT_CAM_AUTOPLAY_NODELAY:
			break;
		case csStory.ControllType.AUTOPLAY_DISABLE_TOUCH:
			// 文字送り中なら押せない
			if(!_draw.isTypeEffectDone())
			{
				return false;
			}
			break;
		// Plain taps are ignored on this row; only OnUpdateToStoryFromButton can advance it.
		case csStory.ControllType.WAIT_BTN1:
			// どれかのボタンからのイベント
			if(!_isUpdateToStoryFromButton)
			{
				return false;
			}
			break;
		default:
			break;
		}

		return true;
	}

	private void UpdateToStoryCoroutine()
	{
		// Cleared first, so the button press is used up by this one advance.
		_isUpdateToStoryFromButton = false;

		// Loads the current row and fills in the player's first and last name.
		_rowData.setCurrentDataFromSceneData(false);
		
		_rowData.replaceUserNameContent(
			GM.GameInfo.UserInfo.FirstName,
			GM.GameInfo.UserInfo.LastName);
		
		// 選択肢データの先読み（セットデータの場合）
		while (Row.ControllType == csStory.ControllType.SET_DATA)
		{
			SetOnlyData();
			
			_rowData.setCurrentDataFromSceneData(false);
		}
		
		// メッセージ内容にスキップポイントを示すデータがある場合は先読み
		while (Row.ControllType == csStory.ControllType.ADD_SKIP_MESSAGE_START)
		{
			SetOnlyData();
			
			Draw.drawLabel();
			
			_rowData.setCurrentDataFromSceneData(false);
		}
		
		// _playType is the value left by the most recent setPage call.
		switch (_playType)
		{
		case csStory.PlayType.PLAY:
			playText();
			break;
		case csStory.PlayType.FINISH:
			// ループ対策1
			_playType = csStory.PlayType.NONE;
			finishTutorial();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Runs the same draw calls as STEP_01, plus the front effect, but plays no sound, vibration or
	/// text; it then moves the page.
	/// </summary>
	private void SetOnlyData()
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

	private void playText ()
	{
		if(C.IsTutorialDebugLog)
		{
			MyDebug.Log("void playText - start(csTutorial)");
		}

		// A row without data leaves _isPlayText false, so the next advance can try again.
		if(!_rowData.IsHaveData)
		{
			if(C.IsTutorialDebugLog)
			{
				MyDebug.Log("void playText - RowData isHaveData is false(csTutorial)");
			}
			return;
		}
		
		if (_isPlayText && _playPhase == csStory.PLAY_PHASE.NONE) { return; }
		
		// Only arms playback; the drawing happens in Update through drawSetting.
		_isPlayText = true;
		_playPhase = csStory.PLAY_PHASE.STEP_01_PLAY_01;
	}

	// Update is called once per frame
	void Update ()
	{
		// Runs before the input gate so a playing row finishes. Frame 1 runs STEP_01 through
		// STEP_03, and frame 2's STEP_04 clears _isPlayText, letting the gate below pass in that
		// same frame.
		if (_isPlayText) {drawSetting();}
		
		if(!checkUpdateEnable()) {return;}
		
		// Priority: super skip, then skip to selection, then player auto-play, then a pending
		// delay, then per-row automatic advance.
		if (_isSuperSkip)
		{
			skipProc();
		}
		else if (_isSkipToSel)
		{
			skipProc();
		}
		else if (boolAutoPlay && _draw.isTypeEffectDone())
		{
			if (_waitAutoDelay) { updateToStoryForWait(); }
			else { upateAutoToStory(); }
		}
		else if(_waitAutoDelay)
		{
			updateToStoryForWait();
		}
		else
		{
			// Rows with no wait and no button wait 0.5 s after typing ends, camera auto-play waits
			// 0.5 s, and NODELAY waits -1 s, so the delay has no length.
			switch (Row.ControllType)
			{
			// オートプレイ（待ちもボタンも配置なし）
			case csStory.ControllType.AUTOPLAY:
			case csStory.ControllType.AUTOPLAY_DISABLE_TOUCH:
			case csStory.ControllType.ADD_MESSAGE_DOUBT_FAIL:
				if (_draw.isTypeEffectDone())
				{
					updateAutoSkip(0.5f);
				}
				break;
				
			// オートプレイ（カメラ移動のみ）
			case csStory.ControllType.WAIT_CAM_AUTOPLAY:
				updateAutoSkip(0.5f);
				break;
				
			// オートプレイ（カメラ移動のみ）
			case csStory.ControllType.WAIT_CAM_AUTOPLAY_NODELAY:
				updateAutoSkip(-1.0f);
				break;
				
			case csStory.ControllType.WAIT_IMG1_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG2_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG3_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG4_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG5_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG6_AUTOPLAY:
			case csStory.ControllType.WAIT_IMG7_AUTOPLAY:
			case csStory.ControllType.WAIT_BG1_AUTOPLAY:
			case csStory.ControllType.WAIT_BG2_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_BG1_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_BG2_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_CG1_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_CG2_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_CG3_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_CG4_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_F1_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_F2_AUTOPLAY:
			case csStory.ControllType.WAIT_EF_F3_AUTOPLAY:
				// Image and effect auto-play rows wait until their sprite animation stops, then
				// 0.5 s more.
				if (!_draw.isAnimaationingSsSprite(Row.ControllType))
				{
					updateAutoSkip(0.5f);
				}
				break;
				
			default:
				break;
			}
		}
	}

	//描画、描画設定の管理
	private void drawSetting()
	{
		// STEP_01 draws the scene and STEP_03 plays sound and vibration and shows the text or
		// popup. STEP_04 releases the playback lock.
		switch (_playPhase)
		{
		case csStory.PLAY_PHASE.STEP_01_PLAY_01:
			//背景、立ち絵の位置・サイズ合わせ
			_draw.setViews ();
			
			//背景
			_draw.drawBG ();
			
			_draw.drawEfBg();
			
			//立ち絵
			_draw.drawCh ();
			
			_draw.drawEfCg ();
			
			//ヒロインCG
			_draw.drawHeroine ();
			
			//ボタン順番
			_draw.drawBtn ();
			
			//パーティクル
			_draw.drawParticles();
			
			_playPhase = csStory.PLAY_PHASE.STEP_02_WAIT_CAM;
			// STEP_02 is overwritten at once; the recursive call below runs STEP_03 in the same
			// frame.
			_playPhase = csStory.PLAY_PHASE.STEP_03_PLAY_02;
			
			drawSetting();
			break;
		case csStory.PLAY_PHASE.STEP_02_WAIT_CAM:
			_playPhase = csStory.PLAY_PHASE.STEP_03_PLAY_02;
			break;
		case csStory.PLAY_PHASE.STEP_03_PLAY_02:
			//パーティクルを上書き描画する
			//エフェクト
			_draw.drawEffectFront ();
			
			//サウンド再生
			playSound ();
			
			//バイブ再生
			playVibe();
			
			//チュートリアルのテキスト描画
			_rowData.IsNewRow = false;
			// Rows whose content starts with a draw type such as "Popup:" open a popup instead of
			// the text box.
			if(_tutorialDraw.isDrawTutorial())
			{
				_tutorialDraw.drawContent();
			}
			else
			{
				//テキスト箱描画
				_draw.drawLabel ();
			}
			
			//ページ設定
			setPage ();
			
			// STEP_04 is handled on the next Update, which ends playback.
			_playPhase = csStory.PLAY_PHASE.STEP_04_END;
			
			break;
		case csStory.PLAY_PHASE.STEP_04_END:
			_isPlayText = false;
			_playPhase = csStory.PLAY_PHASE.NONE;
			break;
		}//switch
	}//drawSetting()

	// スキップ中の処理
	private void skipProc()
	{
		// スキップ対象を実行する
		OnUpdateToStory();
	}//skipProc()
	
	private void updateToStoryForWait()
	{
		// Advances only after the delay coroutine has finished; until then Update keeps calling
		// this each frame.
		if(_isAutoDelayUpdateReady)
		{
			_isAutoDelayUpdateReady = false;
			_waitAutoDelay = false;
			OnUpdateToStory();
		}
	}

	private void upateAutoToStory()
	{
		if(_waitAutoDelay)
		{
			return;
		}
		
		_waitAutoDelay = true;
		
		// Uses the player's auto-play speed as the delay, in seconds.
		StartCoroutine(updateAutoToStoryDelay(GM.GameInfo.CurrentAutoPlaySpeed));
	}//upateAutoToStory()

	//サウンド再生
	private void playSound ()
	{
		if(_bgmManager != null)
		{
			// The previous sound effect is stopped first so effects from different rows never
			// overlap. Nothing plays if the object has no csStoryBgmManager.
			_bgmManager.stopSE();
			_bgmManager.playSE ( _rowData.Sound );
		}
	}//playSound ()

	//バイブ再生
	private void playVibe ()
	{
		// Vibrates only when both the row and the player's setting allow it.
		if(_rowData.IsVibe && GM.GameInfo.Vibe)
		{
			_bgmManager.playVib ();
		}
	}//playVibe ()

	//自動進行の待機を開始する
	private void updateAutoSkip (float delay)
	{
		// At most one delay is pending at a time; later calls return until updateToStoryForWait
		// clears the flag.
		if(_waitAutoDelay)
		{
			return;
		}
		
		_waitAutoDelay = true;
		StartCoroutine(updateAutoToStoryDelay(delay));
	}

	//待機後に自動進行を許可するコルーチン
	private IEnumerator updateAutoToStoryDelay (float sec)
	{
		yield return new WaitForSeconds(sec);
		// Only raises a flag; the advance happens in Update, so the row must still pass
		// checkUpdateEnable.
		_isAutoDelayUpdateReady = true;
	}//updateAutoToStoryDelay()
}
