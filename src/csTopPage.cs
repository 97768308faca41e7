/*
 * Drives the top page: it loads the save, sets the main button text and badges, cycles the
 * top-page animations, and routes the main buttons to the story, shop, history, breed and help
 * scenes. Start chooses between jumping straight into a sample story and building the page, and
 * only the second path creates the save manager used by UpdateView and OnRemoveSaveFile. A large
 * set of debug handlers builds test-scene buttons into a grid and starts test, mock and
 * check-resource stories through GM.MoveScene. Server requests all share one callback,
 * receiveData, which dispatches on the URL type. Some replies chain into a further request: app
 * info leads to user state when _toppageVersion is 1, and a jump-scene reply does the same. The
 * notice reply either shows notices or goes on to the history page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Component attached to the top-page root, with its UI references wired through the Inspector; the
/// arrays indexed by ViewTag must follow the enum order.
/// </summary>
public class csTopPage : csFullSCComponentBase
{
    /// <summary>
    /// Upper bound of the numbered story-button search in OnStartTestStory; when no name matches,
    /// the loop ends with the index equal to this value.
    /// </summary>
    private const int       STORY_BTN_CNT               = 31;
    /// <summary>
    /// Camera button names are compared exactly with UIButton.current.name in OnStartTestStory, and
    /// each one maps to a fixed negative play index.
    /// </summary>
    private const string    STORY_BTN_CAMERAWORKS       = "Button Start00Camera";
    private const string    STORY_BTN_CAMERA1           = "Button Start90Camera1staffa";
	private const string    STORY_BTN_CAMERA5           = "Button Start90Camera5staffa";
	private const string    STORY_BTN_CAMERA6           = "Button Start90Camera6staffa";
	private const string    STORY_BTN_CAMERA7           = "Button Start90Camera7staffa";
	private const string    STORY_BTN_CAMERA8           = "Button Start90Camera8staffa";
	private const string    STORY_BTN_CAMERA9           = "Button Start90Camera9staffa";
    private const string    STORY_BTN_CAMERA2           = "Button Start90Camera2staffb";
    private const string    STORY_BTN_CAMERA3           = "Button Start90Camera3staffc";
    /// <summary>
    /// Prefix for the numbered story buttons; OnStartTestStory appends a two-digit index, as in
    /// "Button Start07".
    /// </summary>
    private const string    STORY_BTN_NAME              = "Button Start";

    [SerializeField]
    private UIButton[]      _buttons;
    [SerializeField]
    private UILabel[]       _labels;
    [SerializeField]
    private UISprite[]      _badges;
    [SerializeField]
    private GameObject      _objChangeTopView;
    [SerializeField]
    private GameObject      _objChangeTopAnim;
	[SerializeField]
	private csNoticeController _noticeController;

    [SerializeField]
    private GameObject[]    _prefabsTopAnimation;

    /// <summary>
    /// Only one animation instance exists at a time; the previous one is destroyed before the next
    /// is added.
    /// </summary>
    private GameObject      _objCurrentTopAnimation;

    /// <summary>
    /// Index into _labels and _badges; the numeric values, not the names, decide which element is
    /// touched.
    /// </summary>
    private enum ViewTag
    {
        Story = 0,
        Shop = 1,
        History = 2,
        Settings = 3,
        Breed = 4,
    }
    /// <summary>
    /// Created and loaded only on the non-sample path of Start; UpdateView reads SceneMasterId from
    /// it and OnRemoveSaveFile resets it.
    /// </summary>
    private csStorySaveManager  _saveManager;
    /// <summary>
    /// Starts at -1 so the first pre-increment in UpdateTopAnimation selects prefab 0.
    /// </summary>
    private int _idxCurrentTopAnimation = -1;

	[SerializeField]
	private int _toppageVersion = 0;	/**< トップページバージョン */

    [SerializeField]
    private float _animationWaitTime = 0.6f;
	
	/**
	 * トップページグリッド
	 */
	[SerializeField]
	private UIGrid _grid = null;
	
	/**
	 * バージョン表示ラベル
	 */
	[SerializeField]
	private UILabel _labelVersion = null;
	
	/**
	 * トップページ表示取得ユーザーID
	 */
	[SerializeField]
	private UILabel _labelUserID = null;
	
	/**
	 * トップページ表示取得ユーザー現在ステージ表示ラベル
	 */
	[SerializeField]
	private UILabel _labelCurrerntStage = null;
	
    /// <summary>
    /// The base Start runs first, then the notice hook is attached, and then the component either
    /// leaves for a sample story at once or builds the page.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // The notice controller is optional here, but receiveData calls it without a check when a
        // notice reply arrives.
        if(_noticeController != null) {
            _noticeController.evFinishedNotice += OnMoveToHistoryPage;
        }

        // トピ直の時にデバッグ系の動画が流れるバグ対応
        if (C.IsSampleStoryTestMode)
        {
            // Resource-check mode is cleared so the sample story loads normally even if
            // OnMoveToCheckResourceStory set it earlier.
            GM.bCheckResourceMode = false;
            // The play index "0" is stored on GameInfo and also passed in the swap data, so both
            // agree on what the load scene plays.
            GM.GameInfo._debugLastPlayIdx = 0.ToString();
            // TOPPAGE is the scene to return to; the byte and the other numeric arguments are
            // passed through as they stand.
            csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, GM.GameInfo._debugLastPlayIdx);
            // The page is not built on this path, so _saveManager stays null.
            GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
        }
        else
        {
            // The save must be loaded before UpdateView, which picks the main button text from
            // SceneMasterId.
            _saveManager = csStorySaveManager.createSaveManager();
            _saveManager.load();
            
            // Texts and badges are set first, and then the first animation prefab is instantiated
            // and played.
            this.UpdateView();
            // With _idxCurrentTopAnimation at -1, this call shows prefab 0.
            this.UpdateTopAnimation();
            
            // デバック用
            InitDebug();
        }
    }

	// V-TestLevel0
	void OnGUI()
	{
		// Immediate-mode debug buttons are drawn on every GUI event in the top-left corner, 100x50
		// each, at y 0, 50 and 200.
		if ( GUI.Button(new Rect(0,  0, 100, 50), "AGE") )
		{
			// The argument 100 is passed to GameHandler.checkAgeAndLimit as it stands.
			GameHandler.checkAgeAndLimit(100);
		}

		if ( GUI.Button(new Rect(0, 50, 100, 50), "COIN") )
		{
			// The popup is created from its prefab, and the returned instance is not used further
			// here.
			csSelectAgePopup agePopup = csSelectAgePopup.createInstanceFromPrefab();
		}

		// The caption shows the current auto-ticket state, HP_AUT when on and HP_MAN when off, and
		// a click flips it.
		if ( GUI.Button(new Rect(0,  200, 100, 50), GM.GameInfo.AutoUseTicket ? "HP_AUT" : "HP_MAN") )
		{
			GM.GameInfo.AutoUseTicket = !GM.GameInfo.AutoUseTicket;
		}

	}

    /// <summary>
    /// Steps to the next prefab in _prefabsTopAnimation, replaces the live instance and starts it;
    /// OnUpdateNextAnimation calls it for each later step.
    /// </summary>
    private void UpdateTopAnimation()
    {
        // With no prefabs the current animation is left as it is.
        if (_prefabsTopAnimation.Length < 1)
        {
            return;
        }

        // The old instance is destroyed first, so two top animations never sit under this object.
        if(_objCurrentTopAnimation != null)
        {
            GameObject.Destroy(_objCurrentTopAnimation);
            _objCurrentTopAnimation = null;
        }

        // Pre-increment and modulo keep the index in range; with 3 prefabs the calls give 0, 1, 2,
        // 0, and storing the wrapped value stops the counter from growing.
        int idxNext = ++_idxCurrentTopAnimation % _prefabsTopAnimation.Length;
        _idxCurrentTopAnimation = idxNext;
        // The prefab is added as a child of this component's object, so it is destroyed with the
        // page.
        _objCurrentTopAnimation = NGUITools.AddChild(gameObject, _prefabsTopAnimation[idxNext]);

        // A fresh instance is not playing yet, so PlayCurrentAnimation restarts it and schedules
        // the end handling.
        PlayCurrentAnimation();
    }

    /// <summary>
    /// Public so that UI events can replay the current animation; it does nothing when no instance
    /// exists or its Animation is already playing.
    /// </summary>
    public void PlayCurrentAnimation()
    {
        // This can be reached before UpdateTopAnimation has run, for example when there are no
        // prefabs.
        if(_objCurrentTopAnimation == null)
        {
            return;
        }
        Animation currentAnimation = _objCurrentTopAnimation.GetComponent<Animation>();
        // The isPlaying check keeps repeated clicks from restarting an animation that is already
        // running.
        if (currentAnimation.isPlaying == false)
        {
            if (_objChangeTopView != null)
            {
                // Both change objects stay hidden while the clip plays; AnimEventEnd shows them
                // again only in debug mode.
                _objChangeTopView.SetActive(false);
            }
            if (_objChangeTopAnim != null)
            {
                _objChangeTopAnim.SetActive(false);
            }
            // Stop before Play rewinds the default clip so it starts from its first frame.
            currentAnimation.Stop();
            currentAnimation.Play();
            StopCoroutine("WaitFinishAnimation");
            // The wait is the default clip length plus _animationWaitTime, which gives the end
            // handling a margin after the last frame.
            StartCoroutine(WaitFinishAnimation(currentAnimation.clip.length + _animationWaitTime));
        }
    }

    /// <summary>
    /// Waits in scaled time for t seconds and then runs the end handling once.
    /// </summary>
    private IEnumerator WaitFinishAnimation(float t)
    {
        yield return new WaitForSeconds(t);
        AnimEventEnd();
    }

    /// <summary>
    /// Outside debug mode the change objects stay hidden after the animation ends.
    /// </summary>
    private void AnimEventEnd()
    {
        if (GM.bDebugMode)
        {
            if (_objChangeTopView != null)
            {
                _objChangeTopView.SetActive(true);
            }
            if (_objChangeTopAnim != null)
            {
                _objChangeTopAnim.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the main button text from the save state and chooses which badges are visible.
    /// </summary>
    private void UpdateView()
    {
        // If any of the three arrays is unassigned, the view is left unchanged.
        if (_buttons == null || _labels == null || _badges == null)
        {
            return;
        }

        // new | continue
        string mainBtnText = !string.IsNullOrEmpty(_saveManager.SceneMasterId) ? "Continue" : "New Game";
        // The length check only covers index 0; _labels is indexed by ViewTag.Story alone.
        if (_labels.Length > 0)
        {
            // A non-empty SceneMasterId in the save shows Continue, and a null or empty one shows
            // New Game.
            _labels[(int)ViewTag.Story].text = mainBtnText;
        }

        // When the array is non-empty, all five ViewTag indexes 0 to 4 are written.
        if (_badges.Length > 0)
        {
            // Only the Shop and History badges are shown; Story, Settings and Breed are hidden.
            _badges[(int)ViewTag.Story].gameObject.SetActive(false);
            _badges[(int)ViewTag.Shop].gameObject.SetActive(true);
            _badges[(int)ViewTag.History].gameObject.SetActive(true);
            _badges[(int)ViewTag.Settings].gameObject.SetActive(false);
            _badges[(int)ViewTag.Breed].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Entry point of the main story button; the PROJECT constant selects a ticket-gated flow or a
    /// direct move to the ready screen.
    /// </summary>
    public void OnMoveToStory()
    {
        // These four projects share the ticket flow; MONEY has its own branch, and any other
        // project does nothing here.
        if (C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.DETECT || C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
        {
            csGameInfo gameInfo = GM.GameInfo;
            
			// One ticket is needed to start, and the same count is passed to the charge popup.
			int needTicket = 1;
			
			// Stage id passed to moveMainStory and to the charge popup.
			string stageId = "01";
            
            // チケットが足りない場合は所定のPOPを開く
            bool retryExit = false;
            bool tutorial = false;

			// useTicket gets the current HP, the auto-use flag and coins; both callbacks move to
			// main story stage 01 from TOPPAGE. When it returns true, no further popup or tutorial
			// is shown here.
			bool poppedHp = GameHandlerDetect.useTicket(
				needTicket,
				gameInfo.StatusInfo.HP,
				gameInfo.AutoUseTicket,
				gameInfo.StatusInfo.Coin,
				retryExit,
				delegate() {
					// Both callbacks do the same move, so the story starts with either outcome
					// that useTicket reports.
					GameHandlerThief.moveMainStory(csGameManager.SceneState.TOPPAGE, stageId, 0);
				},
                delegate() {
					GameHandlerThief.moveMainStory(csGameManager.SceneState.TOPPAGE, stageId, 0);
				},
				null
            );

            // When the tutorial check returns true, this method stops; the tutorial callback calls
            // OnMoveToStory again, so the story flow resumes after the tutorial.
            if (!poppedHp &&
                csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.HPZero, Application.loadedLevelName, (csTutorialMasterInfo tutorialMasterInfo) =>
                {
                    // チュートリアル　HPが０だった場合復活させるポップUIのチュートリアルが終わった後もロードストーリーするのでコールバックを指定。登録がないものは呼ばれない
                    // ロードストーリーはする
                    OnMoveToStory();
                }))
            {
                // The tutorial owns the flow from here, and re-entry happens through its callback.
                return;
            }

            // With zero or fewer coins the player is only offered the shop; the HP charge popup is
            // not shown.
            if (!poppedHp && GM.GameInfo.StatusInfo.Coin <= 0)
            {
                // Yes replaces the current scene with the shop without stacking, so back does not
                // return here; No closes with no action.
                csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("CM000065"), (string key) =>
                {
                    // オッケーだったときはお店に飛ばす
                    C.GM().MoveSceneNoStack(csGameManager.SceneState.SHOP, new csSceneSwapData());
                }, (string key) =>
                {
                    // キャンセルだったときは何もしない
                }, csGameManager.GetString("CM000058"), null);
            }
            else if (!poppedHp)
            {
                // When the charge finishes, OnMoveToStory runs again and retries the ticket use
                // with the new HP; declining leaves the player on the page, and the free option
                // starts the social charge flow.
                csHpChargePopupBase.showHpChargePopup(
                    csHpChargePopupBase.Scene.Top,
                    GM.GameInfo.StatusInfo.Coin,
                    needTicket,
                    GM.GameInfo.AutoUseTicket,
                    stageId,
                    delegate() {
                        //ストーリー進まない
    				},
                    delegate() {
                        // チャージ完了　ストリーリー進む
                        OnMoveToStory();
    				},
                    delegate() {
                        // 無料でチャージ
						GameHandlerDetect.chargeFree(
							delegate(SocialTypes socialType) {
								// シェアしHPが回復 パケットも届いた
							},
							delegate() {
								// ソーシャルチャージフロー キャンセル
							}
						);
    				}
                );
            }
        }
        else if (C.kPROJECT == C.PROJECT.MONEY)
        {
            // MONEY skips the ticket check and goes to the ready screen with the current story's
            // data.
            csReadyStorySwapData swapData = new csReadyStorySwapData(csGameManager.SceneState.TOPPAGE, 0, 0);

            StoryInfo storyInfo = GM.GameInfo.CurrentStoryInfo;

            // Every field comes from GameInfo.CurrentStoryInfo, so the ready screen shows the
            // scene the player is on now.
            swapData.MoneyData.setData(
                storyInfo.SceMasterId,
                storyInfo.NeedHPTicket,
                storyInfo.StageTitle,
                storyInfo.StageSubTitle,
                storyInfo.SceneSubTitle,
                storyInfo.SceneThumbnail,
                storyInfo.SceneThumbnailUrl,
                storyInfo.SceneThumbnailVer);

            // Uses the stacking MoveScene, with TOPPAGE as the origin in the swap data.
            GM.MoveScene(csGameManager.SceneState.READY_STORY, swapData);
        }
    }

    /// <summary>
    /// The shop is opened with TOPPAGE as its origin.
    /// </summary>
    public void OnMoveToShopPage()
    {
		Debug.Log( "OnMoveToShopPage" );
        GM.MoveScene(csGameManager.SceneState.SHOP, new csSceneSwapData(csGameManager.SceneState.TOPPAGE));
    }

    /// <summary>
    /// Also subscribed to the notice controller's finished event and called directly when no notice
    /// is shown, so it runs after the notice step in either case.
    /// </summary>
    public void OnMoveToHistoryPage()
    {
        // THIEF opens the story map with fixed byte arguments, which are passed through as they
        // stand.
        if (C.kPROJECT == C.PROJECT.THIEF)
        {
            // Numeric arguments are passed to csSceneSwapData unchanged.
            GM.MoveScene(csGameManager.SceneState.STORY_MAP, new csSceneSwapData(csGameManager.SceneState.TOPPAGE, (byte)(15), (byte)0));
        }
        else if (C.kPROJECT == C.PROJECT.MONEY)
        {
            // The first play of MONEY detours through the terms popup before the story.
            if(GM.GameInfo.UserInfo.IsFirstTimePlay)
            {
                // The flag is cleared before the popup opens, so any later call takes the
                // story-map path.
                GM.GameInfo.UserInfo.IsFirstTimePlay = false;

                // The scene move is tied to the popup's close event, so the player leaves the page
                // only after closing it.
                var checkTermPopup = csCheckTermPopup.createFromFrefab();
                // Builds the same ready-story data as the MONEY branch of OnMoveToStory, from the
                // current story info.
                checkTermPopup.evClosedPopup += delegate() {
                    csReadyStorySwapData readySwapData = new csReadyStorySwapData(csGameManager.SceneState.TOPPAGE, 0, 0);

                    StoryInfo storyInfo = GM.GameInfo.CurrentStoryInfo;

                    readySwapData.MoneyData.setData(
                        storyInfo.SceMasterId,
                        storyInfo.NeedHPTicket,
                        storyInfo.StageTitle,
                        storyInfo.StageSubTitle,
                        storyInfo.SceneSubTitle,
                        storyInfo.SceneThumbnail,
                        storyInfo.SceneThumbnailUrl,
                        storyInfo.SceneThumbnailVer
                    );

                    // Goes to the ready screen instead of the map on this first pass.
                    GM.MoveScene(csGameManager.SceneState.READY_STORY, readySwapData);
                };
            }
            else
            {
                // Later visits go to the story map with MONEY-specific swap data.
                csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.TOPPAGE, 1, 0);
                GM.MoveScene(csGameManager.SceneState.STORY_MAP, swapData);
            }
        }
        else
        {
            // Every other project opens the story map with the generic swap data.
            GM.MoveScene(csGameManager.SceneState.STORY_MAP, new csSceneSwapData(csGameManager.SceneState.TOPPAGE, (byte)(0), (byte)0));
        }
    }

    /// <summary>
    /// Shows only an OK popup for Breed; no scene change happens.
    /// </summary>
    public void OnMoveToBreedPage()
    {
		Debug.Log( "OnMoveToBreedPage" );
        csPopup.showPopupOK("key", string.Empty, "Breed");
    }
	
	/**
	 * デバッグ用情報の初期化
	 */
	private void InitDebug()
	{
        // The reply is handled in receiveData; if its build_ver is not empty a notice popup
        // appears, and with _toppageVersion 1 the user state is fetched next.
        sendGetTestAppInfo();
        // バージョン情報の表示
        if(_labelVersion != null) {
            // Only the prefix is written here.
            _labelVersion.text = "Ver.";
        }
	
		// UserID情報
		if(_labelUserID != null) {
			// Shows the user id that GameInfo holds when the page starts.
			_labelUserID.text = "UserID = " + GM.GameInfo.UserInfo.UserID;
		}
		
		// ステージ情報
		if(_grid != null) {
			// THIEF gets its own button list, and every other project gets the MONEY list.
			if(C.kPROJECT == C.PROJECT.THIEF) {
				// 怪盗
				debugInitThief();
			} else {
				// マネー
                debugInitMoney();
            }
        }

        // Resource-check mode is cleared every time the page is built.
        GM.bCheckResourceMode = false;
    }
    /// <summary>
    /// Builds one grid button per scene key; each button's GameObject name is the key, which
    /// OnStartTestStory reads back from UIButton.current.
    /// </summary>
    private void debugInitThief()
    {
        // シーン移動用のボタンを作る
        string currentSceneItemPath = "Prefabs/TopPage/setCurrentSceneItem";
        // Order in this array is the order of buttons in the grid.
        string[] buttonKeys = new string[] {
            // 01-01 贋作
            "01_01_01_01_01",
            "01_01_01_02_01",
            "01_01_02_01_01",
            "01_01_02_02_01",
            "01_01_03_01_01",
            "01_01_03_02_01",
            "01_01_04_01_01",
            "01_01_04_02_01",
            "01_01_05_01_01",
            "01_01_05_02_01",
            "01_01_06_01_01",
            "01_01_06_02_01",
            "01_01_07_01_01",
            "01_01_07_02_01",
            "01_01_08_01_01",
            "01_01_08_02_01",
            "01_01_09_01_01",
            "01_01_09_02_01",
            "01_01_10_01_01",
            "01_01_10_02_01",
            "01_01_11_01_01",
            "01_01_11_02_01",
            "01_01_12_01_01",
            "01_01_12_02_01",
            "01_01_13_01_01",
            "01_01_13_02_01",
            "01_01_14_01_01",
            "01_01_14_02_01",
            "01_01_15_01_01",
            "01_01_15_02_01",
            "01_01_16_01_01",
            "01_01_16_02_01",
            "01_01_17_01_01",
            "01_01_17_02_01",
            "01_01_18_01_01",
            "01_01_18_02_01",
            "01_01_19_01_01",
            "01_01_19_02_01",
            "01_01_20_01_01",
            "01_01_20_02_01",
            "01_01_21_01_01",
            "01_01_21_02_01",
            "01_01_22_01_01",
            "01_01_22_02_01",
            // 01-08
            "01_08_01_01_01",
            "01_08_01_02_01",
            "01_08_02_01_01",
            "01_08_02_02_01",
            "01_08_03_01_01",
            "01_08_03_02_01",
            "01_08_04_01_01",
            "01_08_04_02_01",
            // 01-09
            "01_09_01_01_01",
            "01_09_01_02_01",
            // 01-10
            "01_10_01_01_01",
            "01_10_01_02_01",
            // 01-11
            "01_11_01_01_01",
            "01_11_01_02_01",
            // 01-12
            "01_12_01_01_01",
            // 01-13
            "01_13_01_01_01",
            "01_13_01_02_01",
            // 01-14
            "01_14_01_01_01",
            "01_14_01_02_01",
            // 01-03-00 ボクロとビジュと女子高校生
            "01_03_01_01_01",
            "01_03_01_02_01",
            "01_03_02_01_01",
            "01_03_02_02_01",
            "01_03_03_01_01",
            "01_03_03_02_01",
            "01_03_04_01_01",
            "01_03_04_02_01",
            "01_03_05_01_01",
            "01_03_05_02_01",
            "01_03_06_01_01",
            "01_03_06_02_01",
            "01_03_07_01_01",
            "01_03_07_02_01",
            "01_03_07_01_02",
            "01_03_07_02_02",
        };

        // Display names for some keys; Add throws on a repeated key, so each key may appear only
        // once.
        Dictionary<string, string> nameDict = new Dictionary<string, string>();
        nameDict.Add("01_08_01_01_01", "boss love 1-1");
        nameDict.Add("01_08_01_02_01", "boss love 1-2");
        nameDict.Add("01_08_02_01_01", "boss love 2-1");
        nameDict.Add("01_08_02_02_01", "boss love 2-2");
        nameDict.Add("01_08_03_01_01", "boss love 3-1");
        nameDict.Add("01_08_03_02_01", "boss love 3-2");
        nameDict.Add("01_08_04_01_01", "boss love 4-1");
        nameDict.Add("01_08_04_02_01", "boss love 4-2");

        nameDict.Add("01_09_01_01_01", "sakusen seikou 1");
        nameDict.Add("01_09_01_02_01", "sakusen seikou 2");

        nameDict.Add("01_10_01_01_01", "hiren 1");
        nameDict.Add("01_10_01_02_01", "hiren 2");

        nameDict.Add("01_11_01_01_01", "uragiri 1");
        nameDict.Add("01_11_01_02_01", "uragiri 2");

        nameDict.Add("01_12_01_01_01", "zan nen 1");
        nameDict.Add("01_12_01_02_01", "zan nen 2");

        nameDict.Add("01_13_01_01_01", "LOVE 1");
        nameDict.Add("01_13_01_02_01", "LOVE 2");

        nameDict.Add("01_14_01_01_01", "BAD 1");
        nameDict.Add("01_14_01_02_01", "BAD 2");

        nameDict.Add("01_03_01_01_01", "barista1-1");
        nameDict.Add("01_03_01_02_01", "barista1-2");
        nameDict.Add("01_03_02_01_01", "barista2-1");
        nameDict.Add("01_03_02_02_01", "barista2-2");
        nameDict.Add("01_03_03_01_01", "barista3-1");
        nameDict.Add("01_03_03_02_01", "barista3-2");
        nameDict.Add("01_03_04_01_01", "barista4-1");
        nameDict.Add("01_03_04_02_01", "barista4-2");
        nameDict.Add("01_03_05_01_01", "barista5-1");
        nameDict.Add("01_03_05_02_01", "barista5-2");
        nameDict.Add("01_03_06_01_01", "barista6-1");
        nameDict.Add("01_03_06_02_01", "barista6-2");
        nameDict.Add("01_03_07_01_01", "barista love1-1");
        nameDict.Add("01_03_07_02_01", "barista love1-2");
        nameDict.Add("01_03_07_01_02", "barista bad1-1");
        nameDict.Add("01_03_07_02_02", "barista bad1-2");

        // Each iteration loads a new item prefab, so the grid gets one child per key.
        for (int i = 0; i < buttonKeys.Length; i++)
        {
            // The item is loaded from Resources at the given path under this object and then moved
            // into the grid below.
            GameObject currentSceneItem = csAssistFunc.LoadResObj(gameObject, currentSceneItemPath);
            string key = buttonKeys[i];
            // The name is the scene key that OnStartTestStory sends as sce_master_id when
            // _toppageVersion is not 0.
            currentSceneItem.name = key;
            UILabel label = currentSceneItem.GetComponentInChildren<UILabel>();
            UIButton btn = currentSceneItem.GetComponent<UIButton>();
            // Every generated button shares OnStartTestStory, which tells them apart by the
            // clicked button's name.
            EventDelegate.Add(btn.onClick, OnStartTestStory);

            string buttonName = string.Empty;
            // A linear scan that needs an exact, case-sensitive match; it gives the same result as
            // a dictionary lookup on key.
            foreach (string nameKey in nameDict.Keys)
            {
                if (nameKey.Equals(key))
                {
                    buttonName = nameDict[nameKey];
                    break;
                }
            }
            // A key with no entry, or an empty name, falls back to the key itself; for example
            // "01_01_01_01_01" shows as typed, and "01_08_01_01_01" shows "boss love 1-1".
            if (!string.IsNullOrEmpty(buttonName))
            {
                label.text = buttonName;
            }
            else
            {
                label.text = key;
            }
            // Adds the item under the grid without repositioning, as the false argument asks.
            _grid.AddChild(currentSceneItem.transform, false);
        }
    }

    /// <summary>
    /// Same button building as debugInitThief, with the MONEY scene keys and a smaller name table.
    /// </summary>
    private void debugInitMoney()
    {
        // シーン移動用のボタンを作る
        string currentSceneItemPath = "Prefabs/TopPage/setCurrentSceneItem";
        // The groups follow the story sections; the entries at the end are extra keys sent to the
        // server like any other.
        string[] buttonKeys = new string[] {
            // 01-01 聖女と囚姫
            "01_01_01_01_01",
            "01_01_01_02_01",
            "01_01_01_03_01",
            "01_01_01_04_01",
            "01_01_01_05_01",
            "01_01_01_06_01",
            "01_01_02_01_01",
            "01_01_02_02_01",
            "01_01_02_03_01",
            "01_01_02_04_01",
            "01_01_02_05_01",
            "01_01_02_06_01",
            "01_01_03_01_01",
            "01_01_03_02_01",
            "01_01_03_03_01",
            "01_01_03_04_01",
            "01_01_03_05_01",
            "01_01_03_06_01",
            "01_01_04_01_01",
            "01_01_04_02_01",
            "01_01_04_03_01",
            "01_01_04_04_01",
            "01_01_04_05_01",
            "01_01_04_06_01",
            "01_01_05_01_01",
            "01_01_05_02_01",
            "01_01_05_03_01",
            "01_01_05_04_01",
            "01_01_05_05_01",
            "01_01_05_06_01",
            "01_01_06_01_01",
            "01_01_06_02_01",
            "01_01_06_03_01",
            "01_01_06_04_01",
            "01_01_06_05_01",
            "01_01_06_06_01",
            "01_01_07_01_01",
            "01_01_07_02_01",
            "01_01_07_03_01",
            "01_01_07_04_01",
            "01_01_07_05_01",
            "01_01_07_06_01",
            "01_01_08_01_01",
            "01_01_08_02_01",
            "01_01_08_03_01",
            "01_01_08_04_01",
            "01_01_08_05_01",
            "01_01_08_06_01",
            "01_01_09_01_01",
            "01_01_09_02_01",
            "01_01_09_03_01",
            "01_01_09_04_01",
            "01_01_09_05_01",
            "01_01_09_06_01",
            "01_01_10_01_01",
            "01_01_10_02_01",
            "01_01_10_03_01",
            "01_01_10_04_01",
            "01_01_10_05_01",
            "01_01_10_06_01",
            "01_01_10_01_02",
            "01_01_10_02_02",
            "01_01_10_03_02",
            "01_01_10_04_02",
            "01_01_10_05_02",
            "01_01_10_06_02",
            "01_01_10_01_03",
            "01_01_10_02_03",
            "01_01_10_03_03",
            "01_01_10_04_03",
            "01_01_10_05_03",
            "01_01_10_06_03",
            // 01-02 兵士の進軍
            "01_02_05_01_01",
            "01_02_05_02_01",
            "01_02_05_03_01",
            "01_02_05_04_01",
            "01_02_05_05_01",
            "01_02_05_06_01",
            "01_02_06_01_01",
            "01_02_06_02_01",
            "01_02_06_03_01",
            "01_02_06_04_01",
            "01_02_06_05_01",
            "01_02_06_06_01",
            "01_02_07_01_01",
            "01_02_07_02_01",
            "01_02_07_03_01",
            "01_02_07_04_01",
            "01_02_07_05_01",
            "01_02_07_06_01",
            "01_02_08_01_01",
            "01_02_08_02_01",
            "01_02_08_03_01",
            "01_02_08_04_01",
            "01_02_08_05_01",
            "01_02_08_06_01",
            "01_02_09_01_01",
            "01_02_09_02_01",
            "01_02_09_03_01",
            "01_02_09_04_01",
            "01_02_09_05_01",
            "01_02_09_06_01",
            "01_02_10_01_01",
            "01_02_10_02_01",
            "01_02_10_03_01",
            "01_02_10_04_01",
            "01_02_10_05_01",
            "01_02_10_06_01",
            "01_02_10_01_02",
            "01_02_10_02_02",
            "01_02_10_03_02",
            "01_02_10_04_02",
            "01_02_10_05_02",
            "01_02_10_06_02",
            "01_02_10_01_03",
            "01_02_10_02_03",
            "01_02_10_03_03",
            "01_02_10_04_03",
            "01_02_10_05_03",
            "01_02_10_06_03",
            // 01-02-11 出会いと惹かれ合い
            "01_02_11_01_02",
            "01_02_11_02_01",
            "01_02_11_03_01",
            "01_02_11_04_01",
            "01_02_11_05_01",
            "01_02_11_06_01",
            "01_02_11_02_02",
            "01_02_11_03_02",
            "01_02_11_04_02",
            "01_02_11_05_02",
            "01_02_11_06_02",
            "01_02_11_01_03",
            "01_02_11_02_03",
            "01_02_11_03_03",
            "01_02_11_04_03",
            "01_02_11_05_03",
            "01_02_11_06_03",
            "01_02_11_01_04",
            "01_02_11_02_04",
            "01_02_11_03_04",
            "01_02_11_04_04",
            "01_02_11_05_04",
            "01_02_11_06_04",
            // 01-02-12
            "01_02_12_01_01",
            "01_02_12_02_01",
            "01_02_12_03_01",
            "01_02_12_04_01",
            "01_02_12_05_01",
            "01_02_12_06_01",
            "01_02_12_01_02",
            "01_02_12_02_02",
            "01_02_12_03_02",
            "01_02_12_04_02",
            "01_02_12_05_02",
            "01_02_12_06_02",
            "01_02_12_01_03",
            "01_02_12_02_03",
            "01_02_12_03_03",
            "01_02_12_04_03",
            "01_02_12_05_03",
            "01_02_12_06_03",
            // 01-02-13
            "01_02_13_01_01",
            "01_02_13_02_01",
            "01_02_13_03_01",
            "01_02_13_04_01",
            "01_02_13_05_01",
            "01_02_13_06_01",
            "01_02_13_01_02",
            "01_02_13_02_02",
            "01_02_13_03_02",
            "01_02_13_04_02",
            "01_02_13_05_02",
            "01_02_13_06_02",
            // 薬草精霊の天使ユリィ
            // 01-03-05
            "01_03_05_01_01",
            "01_03_05_02_01",
            "01_03_05_03_01",
            "01_03_05_04_01",
            "01_03_05_05_01",
            "01_03_05_06_01",
            // 01-03-06
            "01_03_06_01_01",
            "01_03_06_02_01",
            "01_03_06_03_01",
            "01_03_06_04_01",
            "01_03_06_05_01",
            "01_03_06_06_01",
            // 01-03-07
            "01_03_07_01_01",
            "01_03_07_02_01",
            "01_03_07_03_01",
            "01_03_07_04_01",
            "01_03_07_05_01",
            "01_03_07_06_01",
            // 01-03-08
            "01_03_08_01_01",
            "01_03_08_02_01",
            "01_03_08_03_01",
            "01_03_08_04_01",
            "01_03_08_05_01",
            "01_03_08_06_01",
            "01_03_08_01_02",
            "01_03_08_02_02",
            "01_03_08_03_02",
            "01_03_08_04_02",
            "01_03_08_05_02",
            "01_03_08_06_02",
            // 01-03-09
            "01_03_09_01_01",
            "01_03_09_02_01",
            "01_03_09_03_01",
            "01_03_09_04_01",
            "01_03_09_05_01",
            "01_03_09_06_01",
            // 01-03-10
            "01_03_10_01_01",
            "01_03_10_02_01",
            "01_03_10_03_01",
            "01_03_10_04_01",
            "01_03_10_05_01",
            "01_03_10_06_01",
            "01_03_10_01_02",
            "01_03_10_02_02",
            "01_03_10_03_02",
            "01_03_10_04_02",
            "01_03_10_05_02",
            "01_03_10_06_02",
            "01_03_10_01_03",
            "01_03_10_02_03",
            "01_03_10_03_03",
            "01_03_10_04_03",
            "01_03_10_05_03",
            "01_03_10_06_03",
            // 01-03-11
            "01_03_11_01_03",
            "01_03_11_02_01",
            "01_03_11_03_01",
            "01_03_11_04_01",
            "01_03_11_05_01",
            "01_03_11_06_01",
            "01_03_11_01_02",
            "01_03_11_02_02",
            "01_03_11_03_02",
            "01_03_11_04_02",
            "01_03_11_05_02",
            "01_03_11_06_02",
            "01_03_11_02_03",
            "01_03_11_03_03",
            "01_03_11_04_03",
            "01_03_11_05_03",
            "01_03_11_06_03",
            // 01-03-12
            "01_03_12_01_01",
            "01_03_12_02_01",
            "01_03_12_03_01",
            "01_03_12_04_01",
            "01_03_12_05_01",
            "01_03_12_06_01",
            "01_03_12_01_02",
            "01_03_12_02_02",
            "01_03_12_03_02",
            "01_03_12_04_02",
            "01_03_12_05_02",
            "01_03_12_06_02",
            "01_03_12_01_03",
            "01_03_12_02_03",
            "01_03_12_03_03",
            "01_03_12_04_03",
            "01_03_12_05_03",
            "01_03_12_06_03",
            // 01-03-13
            "01_03_13_01_01",
            "01_03_13_02_01",
            "01_03_13_03_01",
            "01_03_13_04_01",
            "01_03_13_05_01",
            "01_03_13_06_01",
            "01_03_13_01_02",
            "01_03_13_02_02",
            "01_03_13_03_02",
            "01_03_13_04_02",
            "01_03_13_05_02",
            "01_03_13_06_02",
            // 01-04-05
            "01_04_05_01_01",
            "01_04_05_02_01",
            "01_04_05_03_01",
            "01_04_05_04_01",
            "01_04_05_05_01",
            "01_04_05_06_01",
            // 01-04-06
            "01_04_06_01_01",
            "01_04_06_02_01",
            "01_04_06_03_01",
            "01_04_06_04_01",
            "01_04_06_05_01",
            "01_04_06_06_01",
            // 01-04-07
            "01_04_07_01_01",
            "01_04_07_02_01",
            "01_04_07_03_01",
            "01_04_07_04_01",
            "01_04_07_05_01",
            "01_04_07_06_01",
            // 01-04-08
            "01_04_08_01_01",
            "01_04_08_02_01",
            "01_04_08_03_01",
            "01_04_08_04_01",
            "01_04_08_05_01",
            "01_04_08_06_01",
            // 01-04-09
            "01_04_09_01_01",
            "01_04_09_02_01",
            "01_04_09_03_01",
            "01_04_09_04_01",
            "01_04_09_05_01",
            "01_04_09_06_01",
            // 01-04-10
            "01_04_10_01_01",
            "01_04_10_02_01",
            "01_04_10_03_01",
            "01_04_10_04_01",
            "01_04_10_05_01",
            "01_04_10_06_01",
            // 01-04-11
            "01_04_11_01_03",
            "01_04_11_02_01",
            "01_04_11_03_01",
            "01_04_11_04_01",
            "01_04_11_05_01",
            "01_04_11_06_01",
            "01_04_11_01_02",
            "01_04_11_02_02",
            "01_04_11_03_02",
            "01_04_11_04_02",
            "01_04_11_05_02",
            "01_04_11_06_02",
            // 01-04-12
            "01_04_12_01_01",
            "01_04_12_02_01",
            "01_04_12_03_01",
            "01_04_12_04_01",
            "01_04_12_05_01",
            "01_04_12_06_01",
            "01_04_12_01_02",
            "01_04_12_02_02",
            "01_04_12_03_02",
            "01_04_12_04_02",
            "01_04_12_05_02",
            "01_04_12_06_02",
            "01_04_12_01_03",
            "01_04_12_02_03",
            "01_04_12_03_03",
            "01_04_12_04_03",
            "01_04_12_05_03",
            "01_04_12_06_03",
            // 01-04-13
            "01_04_13_01_01",
            "01_04_13_02_01",
            "01_04_13_03_01",
            "01_04_13_04_01",
            "01_04_13_05_01",
            "01_04_13_06_01",
            "01_04_13_01_02",
            "01_04_13_02_02",
            "01_04_13_03_02",
            "01_04_13_04_02",
            "01_04_13_05_02",
            "01_04_13_06_02",
            // 土門屋敷の惨劇
            // 01-05-06
            "01_05_06_01_01",
            "01_05_06_02_01",
            "01_05_06_03_01",
            "01_05_06_04_01",
            "01_05_06_05_01",
            "01_05_06_06_01",
            // 01-05-08
            "01_05_08_01_01",
            "01_05_08_02_01",
            "01_05_08_03_01",
            "01_05_08_04_01",
            "01_05_08_05_01",
            "01_05_08_06_01",
            // 01-05-09
            "01_05_09_01_01",
            "01_05_09_02_01",
            "01_05_09_03_01",
            "01_05_09_04_01",
            "01_05_09_05_01",
            "01_05_09_06_01",
            // 01-05-10
            "01_05_10_01_01",
            "01_05_10_02_01",
            "01_05_10_03_01",
            "01_05_10_04_01",
            "01_05_10_05_01",
            "01_05_10_06_01",
            "01_05_10_01_02",
            "01_05_10_02_02",
            "01_05_10_03_02",
            "01_05_10_04_02",
            "01_05_10_05_02",
            "01_05_10_06_02",
            "01_05_10_01_03",
            "01_05_10_02_03",
            "01_05_10_03_03",
            "01_05_10_04_03",
            "01_05_10_05_03",
            "01_05_10_06_03",
            // 01-05-11
            "01_05_11_01_03",
            "01_05_11_02_01",
            "01_05_11_03_01",
            "01_05_11_04_01",
            "01_05_11_05_01",
            "01_05_11_06_01",
            "01_05_11_01_02",
            "01_05_11_02_02",
            "01_05_11_03_02",
            "01_05_11_04_02",
            "01_05_11_05_02",
            "01_05_11_06_02",
            "01_05_11_02_03",
            "01_05_11_03_03",
            "01_05_11_04_03",
            "01_05_11_05_03",
            "01_05_11_06_03",
            // 01-05-12
            "01_05_12_01_01",
            "01_05_12_02_01",
            "01_05_12_03_01",
            "01_05_12_04_01",
            "01_05_12_05_01",
            "01_05_12_06_01",
            "01_05_12_01_02",
            "01_05_12_02_02",
            "01_05_12_03_02",
            "01_05_12_04_02",
            "01_05_12_05_02",
            "01_05_12_06_02",
            "01_05_12_01_03",
            "01_05_12_02_03",
            "01_05_12_03_03",
            "01_05_12_04_03",
            "01_05_12_05_03",
            "01_05_12_06_03",
            // 01-05-13
            "01_05_13_01_01",
            "01_05_13_02_01",
            "01_05_13_03_01",
            "01_05_13_04_01",
            "01_05_13_05_01",
            "01_05_13_06_01",
            "01_05_13_01_02",
            "01_05_13_02_02",
            "01_05_13_03_02",
            "01_05_13_04_02",
            "01_05_13_05_02",
            "01_05_13_06_02",
            // Zipアップロード検証用
            "alpha_test_01",
            "alpha_test_02",
            "alpha_test_03",
            "beta_test_01",
            "beta_test_02",
            "beta_test_03",
            "gamma_test_01",
            "gamma_test_02",
            "gamma_test_03",
            "test_test_01",
            "test_test_02",
            "test_test_03",
        };

        // Names match only on the whole key, so "beta_test" does not match "beta_test_01", and no
        // key in this list matches an entry here.
        Dictionary<string, string> nameDict = new Dictionary<string, string>();
        // Never equal to a key above, so every button here shows its own key.
        nameDict.Add("1_1", "1_1"); // dummy
        nameDict.Add("beta_test", "beta_test");

        // Identical per-key build to debugInitThief: load, name, hook the click, label, add to the
        // grid.
        for (int i = 0; i < buttonKeys.Length; i++)
        {
            GameObject currentSceneItem = csAssistFunc.LoadResObj(gameObject, currentSceneItemPath);
            string key = buttonKeys[i];
            currentSceneItem.name = key;
            UILabel label = currentSceneItem.GetComponentInChildren<UILabel>();
            UIButton btn = currentSceneItem.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnStartTestStory);

            string buttonName = string.Empty;
            // Exact-match scan over nameDict keys; an empty buttonName keeps the key as the label.
            foreach (string nameKey in nameDict.Keys)
            {
                if (nameKey.Equals(key))
                {
                    buttonName = nameDict[nameKey];
                    break;
                }
            }
            if (!string.IsNullOrEmpty(buttonName))
            {
                label.text = buttonName;
            }
            else
            {
                label.text = key;
            }
            _grid.AddChild(currentSceneItem.transform, false);
        }
    }
	
	/**
	 * ステータス取得
	 */ 
    public void OnMyStatus()
	{
		// Builds a two-line text with the coin and HP values from StatusInfo.
		string message = string.Empty;
		message += "My COIN = " + GM.GameInfo.StatusInfo.Coin.ToString();
		message += "\n";
		message += "My HP = " + GM.GameInfo.StatusInfo.HP.ToString();
		message += "\n";

		// A scrollable OK popup with an empty title.
		csPopup.showPopupLScroll(ePOPUP_TYPE.OK, string.Empty, message);
	}
	
	/**
	 * 足ドローテストの遷移
	 */
	public void OnMoveDdrawTest()
	{
		// Opens the depth test scene with an empty swap data.
		GM.MoveScene(csGameManager.SceneState.TEST_DEPTH2, new csSceneSwapData());
	}
	
	/**
	 * しおりボタンが押された時 しおり一覧
	 */
	public void OnSioriList()
	{
		// The list prefab is created under the MainRoot object, with the argument 10 passed to
		// getComponentFromPrefab.
		getComponentFromPrefab("Prefabs/Story/StorySioriList", GameObject.FindGameObjectWithTag("MainRoot"), 10);
	}
	
	/**
	 * 資源チェックシーンへの遷移
	 */
	public void OnMoveToCheckResourceStory()
	{
        // 資源読み込みモード
        GM.bCheckResourceMode = true;
        // Sets the flag that Start and InitDebug clear again, and uses play index -10, distinct
        // from the camera buttons' -1 to -9.
        int lastPlayIdx = -10;
		GM.GameInfo._debugLastPlayIdx = lastPlayIdx.ToString();
		// The same index string goes to GameInfo and the swap data, as in Start's sample path.
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, lastPlayIdx.ToString());
		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
	}
	
	/**
	 * 旧トップページへの遷移
	 */
	public void OnMoveOldTopPage()
	{
		// Destroy is deferred to the end of the frame in Unity, so the following lines still run
		// in this call.
		GameObject.Destroy(gameObject);
		
		// The replacement page is loaded under MainRoot instead of under this object, so it
		// outlives the destroyed page.
		GameObject root = GameObject.FindGameObjectWithTag("MainRoot");
		csAssistFunc.LoadResObj(root.gameObject, "Prefabs/TopPage/TopPageOld");
	}
	
	/**
	 * V-TestLevel0から新トップページへの遷移
	 */
	public void OnMoveNewTopPage()
	{
		// Same swap as OnMoveOldTopPage, with the new top-page prefab.
		GameObject.Destroy(gameObject);
		
		GameObject root = GameObject.FindGameObjectWithTag("MainRoot");
		csAssistFunc.LoadResObj(root.gameObject, "Prefabs/TopPage/TopPageNew");
	}
	
	/**
	 * トップアニメーション更新
	 */
	public void OnUpdateNextAnimation()
	{
        // Steps to the next prefab in the cycle; with one prefab it destroys and recreates the
        // same one.
        UpdateTopAnimation();
	}
	
	/**
	 * ストーリー開始
     *  Info TopPageのテストストーリーに依存したゲージ情報更新処理があるのでそれ以外で使用しないでください
	 */
	public void OnStartTestStory()
	{
		// Version 0 computes a local play index from the clicked button's name and loads the
		// story; other versions ask the server to jump to the scene named by the button.
		if(_toppageVersion == 0) {
			int lastPlayIdx = 0;
			// UIButton.current is the button whose click is being handled, so this must run inside
			// an NGUI click callback.
			if (UIButton.current.name.Equals(STORY_BTN_CAMERAWORKS))
			{
				lastPlayIdx = -1;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA1))
			{
				lastPlayIdx = -2;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA2))
			{
				lastPlayIdx = -3;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA3))
			{
				lastPlayIdx = -4;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA5))
			{
				lastPlayIdx = -5;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA6))
			{
				lastPlayIdx = -6;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA7))
			{
				lastPlayIdx = -7;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA8))
			{
				lastPlayIdx = -8;
			}
			else if (UIButton.current.name.Equals(STORY_BTN_CAMERA9))
			{
				lastPlayIdx = -9;
			}
			else
			{
                // Starting at -1 lets the loop also match "Button Start-01", since "00" formatting
                // keeps the minus sign.
                lastPlayIdx = -1;
				// Checks "Button Start-01" through "Button Start30"; if nothing matches, the loop
				// ends with the index at STORY_BTN_CNT, 31.
				for (; lastPlayIdx < STORY_BTN_CNT; lastPlayIdx++)
				{
					// The "00" format pads to two digits, so index 7 gives "Button Start07".
					string checkBtnName = STORY_BTN_NAME + lastPlayIdx.ToString("00");
					if (UIButton.current.name.Equals(checkBtnName))
						break;
				}
			}
			// The index is stored and passed as a string; a matched "Button Start12" gives "12".
			GM.GameInfo._debugLastPlayIdx = lastPlayIdx.ToString();
			csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, lastPlayIdx.ToString());
			GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
		}
		else {
			// The button name is the scene key set in debugInitThief or debugInitMoney.
			string sceneMasterId = UIButton.current.name;
			sendSetCurrentScene( sceneMasterId );
		}
	}

    /// <summary>
    /// The four mock handlers differ only in the stored play index; all pass GameInfo.MockIdx as
    /// the id and TEST_MOCK as the origin.
    /// </summary>
    public void OnStartMockStory01()
    {
        GM.GameInfo._debugLastPlayIdx = 1.ToString();
        // TEST_MOCK is passed as the origin scene rather than TOPPAGE.
        csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TEST_MOCK, 5, 0, GM.GameInfo.MockIdx.ToString());
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

    public void OnStartMockStory02()
    {
        GM.GameInfo._debugLastPlayIdx = 2.ToString();
        csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TEST_MOCK, 5, 0, GM.GameInfo.MockIdx.ToString());
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

    public void OnStartMockStory03()
    {
        GM.GameInfo._debugLastPlayIdx = 3.ToString();
        csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TEST_MOCK, 5, 0, GM.GameInfo.MockIdx.ToString());
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

    /// <summary>
    /// Stores the same play index as OnStartMockStory01.
    /// </summary>
    public void OnStartMockStory123()
    {
        GM.GameInfo._debugLastPlayIdx = 1.ToString();
        csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TEST_MOCK, 5, 0, GM.GameInfo.MockIdx.ToString());
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

	/**
	 * ダウンロードシーンへ移動
	 */
	public void OnResourceDownload()
	{
		// Goes back to the login scene without stacking, so the top page is not kept on the back
		// stack.
		GM.MoveSceneNoStack(csGameManager.SceneState.LOGIN, new csSceneSwapData());
	}

	/**
	 * OnMoveToDownloadPage
	 */
	public void OnMoveToDownloadPage()
	{
        Application.OpenURL("https://download.example/");
	}
	
	/**
	 * デバッグモードを切り替える
	 */
	public void OnSwitchDebugMode()
	{
		// Flipping the flag affects AnimEventEnd, which shows the change objects again only while
		// it is true.
		GM.bDebugMode = !GM.bDebugMode;
	}
	
	/**
	 * ストーリーマップへ
	 */
	public void OnStartStoryMap()
	{
		// Load-story swap data is used here to open the story map, with the id "testId".
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.STORY_MAP, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 * ぼかし実験
	 */
	public void OnStartTestStoryBlur()
	{
		// The blur tests differ from the other test entries only in the byte argument, 6 here and
		// 7 in the next one.
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(6), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 * ぼかし実験
	 */
	public void OnStartTestStoryBlur2()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(7), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 * SE
	 */
	public void OnStartTestSound()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_SOUND, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 */
	public void OnStartLightTest()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_Light, swapData);
	}
	/**
	 * 3Dでテスト実装する服や鞄や色んなことをするテスト
	 * シーン名は違うけどソースを一旦Mainにあげてます
	 */ 
	public void OnStart3DTestRoom()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_3DRoom, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 * SpriteStudio
	 */
	public void OnStartTestSpriteStudio()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_SS, swapData);
	}

	/**
	 * ビジュアルノベル - テストストーリー
	 * ビックリアニメーション用
	 */
	public void OnStartDoubtAnimation()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_DOUBT_ANIMATION, swapData);
	}
	
	/**
	 * ビジュアルノベル - テストストーリー
	 */
	public void OnStartTestStoryPosTestMove()
	{
		csLoadStorySwapData swapData = new csLoadStorySwapData(csGameManager.SceneState.TOPPAGE, (byte)(5), 0, "testId");
		GM.MoveScene(csGameManager.SceneState.TEST_STORY_POSTEST_MOVE, swapData);
	}

    public void OnBuyCoin()
    {
        csBuyCoin.getObjectFromPrefab(GameObject.FindGameObjectWithTag("MainRoot"));
    }

    public void OnYongOngoing()
    {
        sendTestScenarioYongOngoing();
    }

    public void OnRegistName()
    {
    }

    public void OnOsiraseStartStory()
    {
        sendGetNotice();
    }

	public void OnPopupHelp()
	{
		// The help scene is opened without swap data.
		GM.MoveScene( csGameManager.SceneState.HELP );
	}
	
	public void OnShare()
	{

		// Values passed unchanged to csSharePopup.showPopup.
		int point = 19;
		bool useResultImg = true;

		// Both share events get empty handlers, so the popup's result does nothing here.
		var popup = csSharePopup.showPopup(string.Empty, point, useResultImg);
		popup.evShareActionComplete += delegate(SocialTypes socialType) {/* NOP */};
		popup.evShareActionCancel += delegate() {/* NOP */};
	}

	public void OnProfile()
	{
		csCharcterInfoPopup.showPopup("img_chara_mei");	//< ヒロイン１のキャラ設定
	}
	
	/**
	 * 職員録画面へ
	 */
	public void OnMoveToStaffRoll()
	{
		GM.MoveScene( csGameManager.SceneState.STAFF_ROLL, new csSceneSwapData() );
	}
	
	public void OnCopyFiles()
	{
		
	}

	public void OnRemoveSaveFile()
	{
		// _saveManager is created only on Start's non-sample path, and the reset is reported by a
		// popup.
		_saveManager.reset();
        csPopup.showPopup(ePOPUP_TYPE.OK, "SUCCESS", "REMOVED SAVE FILE");
	}

    /// <summary>
    /// Every request in this class sends its reply to receiveData, which switches on the URL type.
    /// </summary>
    private void sendGetTestAppInfo()
    {
        string[] param = { };
        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.TestAppInfo, gameObject, receiveData);
    }

	// デバック用アクティブシーン変更
	private void sendSetCurrentScene( string sceneMasterId )
	{
		// Flat key-value array: the name "sce_master_id" followed by its value.
		string[] param = 
		{
			"sce_master_id", sceneMasterId
		};
		// The reply leads to a user-state request and a popup in receiveData.
		GM.NetMgr.SendPacket( param, csNetManager.Url_Type.StaffJumpScene, gameObject, receiveData );
	}
	
    private void sendGetNotice()
    {
        string[] param = { };
        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.NoticeGetNotice, gameObject, receiveData);
    }

    private void sendGetUserStates()
    {
        string[] param = { };
        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.MyGetUserState, gameObject, receiveData);
    }

    private void sendTestScenarioYongOngoing()
    {
        string[] param = { };
        GM.NetMgr.SendPacket(param, csNetManager.Url_Type.TestScenarioYongOngoing, gameObject, receiveData);
    }

    /// <summary>
    /// Returns false only for a null or empty body; any other body returns true, whether or not the
    /// result check passes.
    /// </summary>
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // Checked before parsing, so JSONObject never gets an empty string.
        if ((jsonStr == null) || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jsonData = new JSONObject(jsonStr);
        // When the result check fails, no case runs and the method still returns true.
        if (jsoUtil.jsoResultCheck(jsonData))
        {
            switch (type)
            {
                case csNetManager.Url_Type.TestAppInfo:
                    {
                        string buildVer = jsoUtil.jsoStringRead(jsonData, "res_data", "build_ver");
                        // Reads build_ver under res_data; any non-empty value shows the notice
                        // popup.
                        if (!string.Empty.Equals(buildVer))
                        {
                            csPopup.showPopup(ePOPUP_TYPE.OK, "NOTICE", GM.GetLocalStringFromXML("LT000013"));
                        }
					
						// Only version 1 chains into the user-state request, which later fills the
						// current-stage label.
						if( _toppageVersion == 1 )	{ sendGetUserStates(); }
                    }
                    break;
                case csNetManager.Url_Type.TestRecordDoubtResult:
                    break;
                case csNetManager.Url_Type.TestRecoredPlayTime:
                    break;
                case csNetManager.Url_Type.TestScenarioYongOngoing:
                    {
                        csPopup.showPopupOK("key", string.Empty, jsonStr);
                    }
                    break;
                case csNetManager.Url_Type.WebInquiry:
                    break;
                case csNetManager.Url_Type.StaffJumpScene:	//< 「アクティブシーン変更」
                    {
						// The user state is fetched again so the stage label reflects the scene
						// just set.
						sendGetUserStates();
						csPopup.showPopup( ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("TE000001") );
                    }
					break;
					
                case csNetManager.Url_Type.NoticeGetNotice:
                    {
                        List<csNoticeInfo> noticeInfoList = new List<csNoticeInfo>();

                        // notice_list_cnt sets how many entries of notice_list are read; 0 gives
                        // an empty list.
                        int CNT = jsoUtil.jsoIntRead(jsonData, "res_data", "notice_list_cnt");

                        for (int i = 0; i < CNT; i++)
                        {
                            string n_idx = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "n_idx");
                            string notice_type = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "notice_type");
                            string title = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "title");
                            string content = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "content");
                            string item_id = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "item_id");
                            string is_received = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "is_received");
                            string registdate = jsoUtil.jsoStringRead(jsonData, "res_data", "notice_list", i, "registdate");

                            csNoticeInfo noticeInfo = new csNoticeInfo(n_idx, notice_type, title, content, item_id, is_received, registdate);
                            noticeInfoList.Add(noticeInfo);
                        }

                        // The controller is reset with the new list and then shown; its finished
                        // event leads to OnMoveToHistoryPage.
                        _noticeController.Reset(noticeInfoList);
                        bool isPopped = _noticeController.Show();

                        // With nothing shown, the history page opens at once, because the finished
                        // event would not come.
                        if (!isPopped)
                        {
                            OnMoveToHistoryPage();
                        }
                    }
                    break;


                case csNetManager.Url_Type.MyGetUserState:
                    {
                        // ユーザー情報を取得
                        csGameManager.jsoParsingUserStatus(jsonData);
                        // The header template is read after parsing, so the replacements below use
                        // the updated CurrentStoryInfo.
                        string headerText = csGameManager.GetLocalString("TE000002");
                        // @1d becomes the stage number, @2d the scene number and @1s the stage
                        // title.
                        headerText = headerText.Replace("@1d", GM.GameInfo.CurrentStoryInfo.StageNo);
                        headerText = headerText.Replace("@2d", GM.GameInfo.CurrentStoryInfo.SceneNo);
                        headerText = headerText.Replace("@1s", GM.GameInfo.CurrentStoryInfo.StageTitle);
                        if (_labelCurrerntStage != null)	{ _labelCurrerntStage.text = headerText; }
                    }
                    break;
                default:
                    break;
            }
        }

        // Returned for every non-empty reply.
        return true;
    }
}
