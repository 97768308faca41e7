// The start: plays Unity's part for the game, headless. It starts the game server stand-in on 127.0.0.1,
// registers one builder per scene, loads the first scene and runs frames; a person or a script drives it
// with text commands (frames N, wait, screen, tap NAME, set, key, drag, quit). It holds no game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHost
{
	public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>
	{
		{ "TITLE", typeof(csTitle) }, { "OPENING", typeof(csOpening) }, { "LOGIN", typeof(csLogin) }, { "REGIST", typeof(csRegist) },
		{ "RESOURCE_DOWNLOAD", typeof(csResourcesDownload) }, { "TOPPAGE", typeof(csTop) }, { "STORY_MAP", typeof(csStoryMap) },
		{ "READY_STORY", typeof(csReadyStory) }, { "LOAD_STORY", typeof(csLoadStory) }, { "STORY", typeof(csStory) },
		{ "STORY_RESULT", typeof(csStoryResult) }, { "SHOP", typeof(csShop) }, { "HELP", typeof(csHelp) }, { "GACHA", typeof(csGacha) },
		{ "QUEST", typeof(csQuestPage) }, { "STAFF_ROLL", typeof(csStaffRoll) }, { "TEST_PREVIEW", typeof(csPreview) },
		{ "TEST_DEPTH2", typeof(csTestDepth2) }, { "DOUBT_PART", typeof(csDoubtPart) },
	};

	static GameServer.Server _server;

	public GameServer.Server Server { get { return _server; } }

	// One server a process: the game reads its URL once (C.URL_CURRENT).
	public static GameServer.Server StartServer(string dataDir)
	{
		if (_server == null)
		{
			_server = new GameServer.Server(dataDir, csFileManager.EncriptString, csFileManager.DecriptString).Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Url);
		}
		return _server;
	}

	// Prefabs whose callers ask for a base class hold the edition's own page; the story's first bad-end pages hold their own.
	static readonly Dictionary<string, Type> TopPages = new Dictionary<string, Type>
	{
		{ "Prefabs/Story/FirstBadEndPage", typeof(csFirstBadEndPage) },
		{ "Prefabs/Story/FirstBadEndReturnCompletePage", typeof(csFirstBadEndReturnCompletePage) },
		{ "Project/Thief/Prefabs/TopPage", typeof(csTopThiefTopPage) },
		{ "Project/Detect/Prefabs/TopPage", typeof(csTopEditionTopPage) },
		{ "Project/Detect2/Prefabs/TopPage", typeof(csTopEditionTopPage) },
		{ "Project/Sumatori/Prefabs/TopPage", typeof(csTopEditionTopPage) },
		{ "Project/Money/Prefabs/TopPage", typeof(csTopEditionTopPage) },
	};

	// The result scene's views (csStoryResult.LoadViewWithType: "StoryResult" + the result type) hold each edition's page.
	static readonly Dictionary<string, Type> ResultViews = new Dictionary<string, Type>
	{
		{ "Money/Prefabs/StoryResult/StoryResultMoneyPage", typeof(csStoryResultMoneyPage) },
		{ "Money/Prefabs/StoryResult/StoryResultMoneyDobonAdvice", typeof(csStoryResultMoneyDobonAdvice) },
		{ "Money/Prefabs/StoryResult/StoryResultMoneyGoodNormalAdvice", typeof(csStoryResultMoneyGoodNormalAdvice) },
		{ "Money/Prefabs/StoryResult/StoryResultMoneyAllClear", typeof(csStoryResultMoneyAllClear) },
		{ "Thief/Prefabs/StoryResult/StoryResultKaitouLiars", typeof(csStoryResultKaitouLiars) },
		{ "Thief/Prefabs/StoryResult/StoryResultKaitouFail", typeof(csStoryResultPage) },
		{ "Thief/Prefabs/StoryResult/StoryResultKaitouSpeeches", typeof(csStoryResultSpeeches) },
		{ "Detect/Prefabs/StoryResult/StoryResultDetectReinvestigation", typeof(csStoryResultDetectReinvestigation) },
		{ "Detect/Prefabs/StoryResult/StoryResultDetectLiars", typeof(csStoryResultDetectLiars) },
		{ "Detect/Prefabs/StoryResult/StoryResultDetectSpeeches", typeof(csStoryResultSpeeches) },
		{ "Detect/Prefabs/StoryResult/StoryResultDetectFail", typeof(csStoryResultDetectFail) },
		{ "Detect/Prefabs/StoryResult/StoryResultDetectPerfect", typeof(csStoryResultDetectPerfect) },
		{ "Detect2/Prefabs/StoryResult/StoryResultDetectReinvestigation", typeof(csStoryResultDetect2Reinvestigation) },
		{ "Detect2/Prefabs/StoryResult/StoryResultDetectLiars", typeof(csStoryResultDetect2Liars) },
		{ "Detect2/Prefabs/StoryResult/StoryResultDetectFail", typeof(csStoryResultDetectFail) },
		{ "Detect2/Prefabs/StoryResult/StoryResultDetectPerfect", typeof(csStoryResultDetectPerfect) },
		{ "Sumatori/Prefabs/StoryResult/StoryResultSumatoriLiars", typeof(csSumatoriStoryResultLiars) },
		{ "Sumatori/Prefabs/StoryResult/StoryResultSumatoriMindLiar", typeof(csSumatoriStoryResultMindLiar) },
		{ "Sumatori/Prefabs/StoryResult/StoryResultSumatoriQuiz", typeof(csSumatoriStoryResultQuiz) },
		{ "Sumatori/Prefabs/StoryResult/StoryResultSumatoriStoryResult", typeof(csSumatoriStoryResultStoryResult) },
	};

	// The story scene's arrays as the scene holds them: the message frames, one slot per image column of a row
	// (bg1-2, img1-7, ef_cg1-4, ef_bg1-2, ef_f1-3, btn1, particles1-2), the 3D / 2D views a row's dof picks;
	// the select screens' two answers.
	static readonly Dictionary<string, int> StoryArrays = new Dictionary<string, int>
	{
		{ "csStoryDraw._messageFrame", 3 }, { "csStoryDraw._talkChar", 7 }, { "csStoryDraw._spriteBGs", 2 },
		{ "csStoryDraw._spriteEFCGs", 4 }, { "csStoryDraw._spriteEFBGs", 2 }, { "csStoryDraw._spriteFrontEFs", 3 },
		{ "csStoryDraw._spriteBtns", 1 }, { "csStoryDraw._particles", 2 }, { "csStoryDraw._objAnimViews", 2 },
		{ "csSelectThiefNormal._labelSelects", 2 }, { "csSelectThiefNormal._boxBtns", 2 },
		{ "csSelectMoneyNormal._labelSelects", 2 }, { "csSelectMoneyDoubt._labelSelects", 2 },
		// A liar selection's suspect: the slots of their three statements.
		{ "csStoryResultSpeechesSubList._speechItems", 3 },
		// The DETECT perfect result's thumbnails of the cases opened: three in a row, or the centre one, or a pair.
		{ "csStoryResultDetectPerfect._texOpenFiles", 5 },
	};

	// Components that a prefab puts together on one object: a picker wheel centres the children its wrap lays out; the
	// DETECT reinvestigation's suspect cards are laid out and centred in its scroll view.
	static readonly Dictionary<string, string> SameObjects = new Dictionary<string, string>
	{
		{ "csSelectAgePopup._centerOnChild01", "_wrap01" }, { "csSelectAgePopup._centerOnChild02", "_wrap02" },
		// THIEF's cover-flow map: the scaler sits on the scroll view's Grid (the one the controller fills), beside its centring.
		{ "csStoryMapThiefViaCoverFlowController._centerOnChildScale", "_scrollView/Grid" },
		// The name entry reads the labels its inputs show the typed names on.
		{ "csRegistNamePopup.lbFirstName", "inputFirstName/Label" }, { "csRegistNamePopup.lbLastName", "inputLastName/Label" },
		{ "csStoryResultDetectReinvestigation._grid", "_scrollView" }, { "csStoryResultDetectReinvestigation._centerOnChild", "_grid" },
	};

	// Fields that a prefab puts under an object of their own, which the game shows or hides by the field's parent:
	// the sub story list's price row, a coin list item's bonus label.
	static readonly Dictionary<string, string> NestedObjects = new Dictionary<string, string>
	{
		{ "csSumatoriAnotherStoryPopup.priceLabel", "priceRow" }, { "csCoinListItem._eventLabel", "_eventGameobject" },
		// The download page's pages and DETECT2's and SUMATORI's map files lie in their scroll views.
		{ "csResourcesDownloadLoding._grid", "_scrollView" }, { "csStoryMapDetect2MapPage._grid", "_scrollView" },
		{ "csSumatoriMapPage._grid", "_scrollView" },
		// The shop's lists lie on their tabs' pages.
		{ "csShopPage._shopGem", "_pages0" }, { "csShopPage._shopItem", "_pages1" },
		// A popup's button words lie on their buttons.
		{ "csPopup._btnNo", "imgbtnNo" }, { "csPopup._btnYes", "imgbtnYes" }, { "csPopup._btnOk", "imgbtnOk" },
		// The staff roll's developer speed label and slider.
		{ "csStaffRollPage._labelSpeed", "_objLabel" }, { "csStaffRollPage._labelFrame", "_objLabel" }, { "csStaffRollPage._sliderSpeed", "_objSlider" },
	};

	// The children a prefab holds under a field's object: the download page's pages; DETECT2's reinvestigation
	// layouts, one suspect card a member.
	static readonly Dictionary<string, KeyValuePair<int, Type>> Children = new Dictionary<string, KeyValuePair<int, Type>>
	{
		{ "csResourcesDownloadLoding._grid", new KeyValuePair<int, Type>(3, typeof(UITexture)) },
		{ "csStoryResultDetect2Reinvestigation._3members", new KeyValuePair<int, Type>(3, typeof(csStoryResultDetect2ReinvestigationItem)) },
		{ "csStoryResultDetect2Reinvestigation._4members", new KeyValuePair<int, Type>(4, typeof(csStoryResultDetect2ReinvestigationItem)) },
	};

	// Objects a prefab keeps hidden until the game shows them: DETECT2's reinvestigation layouts (the one the reply fills); its file
	// page's chapter cards (those of the file's chapters) and its watch-ending buttons (once an ending is earned); THIEF's map
	// tutorial overlays (csStoryMapThiefViaCoverFlowTutorialBase.Show); the shop's tab pages (csShopPage.Init shows the one chosen).
	static readonly string[] HiddenFields = { "csStoryResultDetect2Reinvestigation._3members", "csStoryResultDetect2Reinvestigation._4members",
		"csShopPage._pages",
		"csStoryMapDetectMapDetailPage._normalScenarios", "csStoryMapDetectMapDetailPage._watchTrueEndningButton",
		"csStoryMapDetectMapDetailPage._watchAnotherEndningButton", "csStoryMapThiefViaCoverFlowController._tutorialSide",
		"csStoryMapThiefViaCoverFlowController._tutorialGacha" };

	// Where a prefab places an object: SUMATORI's mind-liar targets, side by side above the suspects; THIEF's doubt doors.
	static readonly Dictionary<string, Vector3> Positions = new Dictionary<string, Vector3>
	{
		// THIEF's doubt part: the true door on the left, the doubt door on the right, the key between them.
		{ "csDoubtPartPage._leftTrueDoor", new Vector3(-200f, 0f, 0f) }, { "csDoubtPartPage._rightDoubtDoor", new Vector3(200f, 0f, 0f) },
		{ "csSumatoriStoryResultMindLiarItemManager._mindArea", new Vector3(-150f, 300f, 0f) },
		{ "csSumatoriStoryResultMindLiarItemManager._bodyArea", new Vector3(150f, 300f, 0f) },
	};

	// The handlers a prefab wires to its controls (a slider's or toggle's change, a button's click; ',' between an array's
	// elements; the nearest script above that has the handler takes it): THIEF's card play buttons, the download page's
	// arrows, the option sliders and toggles (only the "on" toggle of each pair reports), SUMATORI's vote button and popup
	// list cells, the story's bookmark buttons, the quiz's next button, the mind-liar's decision, help's staff roll button.
	static readonly Dictionary<string, string> Wired = new Dictionary<string, string>
	{
		{ "csMutableOptionSlider._slider", "evSliderValueChanged" }, { "csStoryMapThiefPlayBtn._button", "OnPlayCurrent" },
		{ "csResourcesDownloadLoding._objBtnRight", "OnRight" }, { "csResourcesDownloadLoding._objBtnLeft", "OnLeft" },
		{ "csStoryOptionMenu._sliders", "evSliderValueBGMChanged,evSliderValueSEChanged" }, { "csStoryOptionMenu.vibeToggles", "evVibe" },
		{ "csStoryOptionMenu.pushToggles", "evPush" }, { "csStoryOptionMenu.ticketToggles", "evTicket" },
		{ "csStoryOptionMenu.autoToggles", "evAuto" }, { "csStoryOptionMenu.skipToggles", "evSkip" },
		{ "csSumatoriOpinionOfEveryonePopup.voteButton", "OnPressedConfirmButton" }, { "csSumatoriPopupCaller.template", "OnSelectedButton" },
		{ "csStorySioriMenu._spriteSioriMenus", "OnSelected,OnSelected,OnSelected,OnSelected" },
		{ "csSumatoriStoryResultQuizGame._buttonNext", "OnNextQuestion" }, { "csSumatoriStoryResultMindLiar._buttonDicision", "OnDicision" },
		// The buttons a page's code shows, hides or disables, each wired to the handler it calls.
		{ "csPopup.imgbtnOk", "OnOk" }, { "csPopup.imgbtnYes", "OnYes" }, { "csPopup.imgbtnNo", "OnNo" }, { "csPopup.imgBtnClose", "OnBack" },
		{ "csRegistNamePopup.imgbtnCancel", "OnCancel" }, { "csCoinListItem._objBtnBuy", "OnTouchItem" },
		{ "csNoCoinWithAddFreePopup._objMovie", "OnPlayMovie" }, { "csNoCoinWithAddFreePopup._objShop", "OnShowCoinList" },
		{ "csRecommandCoinDetectPopup._objBtnBuy", "OnBuy" }, { "csSharePopup._objBtns", "OnTwitter,OnFacebook,OnLINE,OnMail,OnReview" },
		{ "csGachaThiefMainPage._buttonMulti", "OnPlayStardustMulti" }, { "csGachaThiefMainPage._buttonSingle", "OnPlayStardustSingle" },
		{ "csGachaThiefTabStardust._buttonMulti", "OnPlayStardustMulti" }, { "csGachaThiefTabStardust._buttonSingle", "OnPlayStardustSingle" },
		{ "csGachaThiefTabStar._buttonGacha", "OnPlayStar" }, { "csGachaThiefMissionPage._buttonAllMissionClear", "OnReceiveAll" },
		{ "csGachaThiefTabMission._buttonAllMissionClear", "OnAllMissionClear" }, { "csGachaThiefTabMissionItem._buttonGetTicket", "OnGetTicket" },
		{ "csHelpPage._objStaffRollButton", "OnStaffRoll" }, { "csStaffRollPage._objSkipButton", "OnSkip" },
		{ "csQuestItemGetPopup._buttonDetail", "OnButtonDetail" }, { "csWatchMoviePopup._objBtnClose", "OnClose" },
		{ "csStoryHistoryItemBase._btnJump", "OnJump" }, { "csDoubtPartResult._buttonNext", "OnNext" },
		{ "csStoryReadFilePopup.buttonCheckboxOff", "OnPressCheckboxtoggle" }, { "csStoryReadFilePopup.buttonCheckboxOn", "OnPressCheckboxtoggle" },
		{ "csSumatoriReadFilePopup.buttonCheckboxOff", "OnPressCheckboxtoggle" }, { "csSumatoriReadFilePopup.buttonCheckboxOn", "OnPressCheckboxtoggle" },
		{ "csStoryMapMoneySelectStartPointPopup._objectButtonStart", "OnMoveStartPoint" },
		{ "csStoryMapMoneySelectStartPointPopup._objectButtonContinue", "OnContinue" },
		{ "csStoryResultThiefSeason._objBtnNextStory", "OnNextStory" }, { "csStoryResultThiefSeason._objBtnSideStory", "OnSideStory" },
		{ "csStoryResultMoneyAdviceBase._objBtn", "OnNextProc" }, { "csStoryResultDetectLiars._objBackBtn", "OnReturnReinvestigation" },
		{ "csStoryResultDetectReinvestigation._objectBtnNext", "OnBtnNext" },
		{ "csStoryResultSumatoriLiarsIntro._buttonSkip", "OnSkipAnimation" }, { "csSumatoriStoryResultQuizIntro._buttonSkip", "OnSkipAnimation" },
		{ "csStoryMapDetect2MapPage._buttonPrev", "OnPressedPagePrev" }, { "csStoryMapDetect2MapPage._buttonNext", "OnPressedPageNext" },
		{ "csSumatoriMapPage._buttonPrev", "OnPressedPagePrev" }, { "csSumatoriMapPage._buttonNext", "OnPressedPageNext" },
		{ "csSumatoriMapPage.playButton", "OnPressedPlayButton" }, { "csSumatoriAnotherStoryPopup.playButton", "OnPressedPlayButton" },
		{ "csSumatoriAnotherStoryPopup.opinionButton", "OnPressedOpinionButton" },
		{ "csTutorialHome02Popup._button", "OnButtonClose" }, { "csTutorialInfoRoomAnotherStory02Popup._button", "OnButtonClose" },
		{ "csTutorialSumatoriZeroTicket01Popup._button", "OnButtonClose" },
		{ "csStoryMapDetectMapDetailPage._buyFileButton", "OnPressedBuyFileButton" },
		{ "csStoryMapDetectMapDetailPage._buySaleFileButton", "OnPressedBuySaleButton" },
		{ "csStoryMapDetectMapDetailPage._beginButton", "OnPressedBeginButton" },
		{ "csStoryMapDetectMapDetailPage._continueButton", "OnPressedContinueButton" },
		{ "csStoryMapDetectMapDetailPage._buyTrueEndingButton", "OnPressedBuyTrueEndingButton" },
		{ "csStoryMapDetectMapDetailPage._buyAnotherEndingButton", "OnPressedBuyAnotherEndingButton" },
		{ "csStoryMapDetectMapDetailPage._watchTrueEndningButton", "OnPressedWatchTrueEndingButton" },
		{ "csStoryMapDetectMapDetailPage._watchAnotherEndningButton", "OnPressedWatchAnotherEndingButton" },
		{ "csQuestSeries._buttonReward", "OnReceive" }, { "csShopItemDetailPopup._buttonBuy", "OnBuyCoin" },
	};

	// Fields that a prefab leaves empty unless a holder above fills them: the tutorial's story drawer (Prefabs/Common/Tutorial)
	// draws the tutorial's rows, not a story's; an option popup's menu (csMutableOptionPopup) is given the story by its caller.
	// THIEF's cover-flow scaler takes the centring on its own object (csCenterOnChildScale.Start).
	// DETECT2's chapter cards name an origin only in its side-story cards. The story header holds one menu, csStoryMenuMoney, whose
	// branches are each edition's own (THIEF's too), and no second one (csStoryUserStatusView._optionMenu).
	static readonly string[] EmptyFields = { "csStoryDraw._story", "csStoryMenuBase._story", "csCenterOnChildScale._centerOnChild",
		"csStoryMapDetectDetailItem.OriginItem", "csStoryUserStatusView._optionMenu" };

	// A staff-roll credit's eight outline copies of its title and of its text.
	static readonly Dictionary<string, int> CreditArrays = new Dictionary<string, int>
	{
		{ "csStaffRollLabel._titleShadowLabels", 8 }, { "csStaffRollLabel._labelShadows", 8 },
	};

	// The product slots of the coin and item list popups.
	static readonly Dictionary<string, int> ShopArrays = new Dictionary<string, int>
	{
		{ "csCoinListBase._items", 3 }, { "csPerfectItemListPopup._items", 3 },
		// The shop's tabs: one page a csShop.ShopPageTab, in its order.
		{ "csShopPage._pages", 4 },
		// THIEF's last chapter selection: one choice a stage of the last season.
		{ "csStoryMapThiefSelectLastPopup._items", 2 },
		// A THIEF gacha mission row: one look a mission state (not cleared, cleared, received).
		{ "csGachaThiefTabMissionItem._widgets", 3 },
		// SUMATORI's quiz: the timer's two digits.
		{ "csSumatoriStoryResultQuizGame._spriteTimerSecondList", 2 },
		// The option page: BGM and SE sliders; the story's four bookmark buttons' places.
		{ "csStoryOptionMenu._sliders", 2 },
		{ "csStorySioriMenu._objTargets", 4 },
		// THIEF's character room: its three pages of characters.
		{ "csInformationPerson._objPersonPages", 3 },
	};

	// SUMATORI's opinion popups: five opinions each (a group, its label and face; the send popup's buttons).
	static readonly Dictionary<string, int> OpinionArrays = new Dictionary<string, int>
	{
		{ "csSumatoriOpinionOfEveryonePopup.opinions", 5 }, { "csSumatoriOpinionOfEveryonePopup.faces", 5 },
		{ "csSumatoriOpinionOfEveryonePopup.opinionLabels", 5 }, { "csSumatoriSendMyOpinionPopup.opinionLabels", 5 },
		{ "csSumatoriSendMyOpinionPopup.faces", 5 }, { "csSumatoriSendMyOpinionPopup.opinionButtons", 5 },
	};

	// The values a prefab gives each element of an array. A case file's detail page: one chapter card a chapter kind, in the order
	// the page lays them out (the prologue's positions, csStoryMapDetectMapDetailPage.PROLOGUE_BUTTON_POS); the ending card shows
	// either ending.
	static readonly Dictionary<string, object[]> ElementValues = new Dictionary<string, object[]>
	{
		// THIEF's character room: one item a character of t_char_profile.
		{ "csInformationPerson._personItems.charNo", new object[] { 1, 2 } },
		{ "csStoryMapDetectMapDetailPage._normalScenarios.ScenarioType", new object[] { DetectScenarioType.Request, DetectScenarioType.Investigate,
			DetectScenarioType.SecondInvestigate, DetectScenarioType.Reinvestigate, DetectScenarioType.Ending } },
		// The story's bookmark buttons are named for what they do (csStorySioriMenu.OnSelected).
		{ "csStorySioriMenu._spriteSioriMenus.name", new object[] { "Gold", "Silver", "Paper", "Shop" } },
		// The option page's on / off pairs: one group a setting.
		{ "csStoryOptionMenu.vibeToggles.group", new object[] { 11, 11 } }, { "csStoryOptionMenu.pushToggles.group", new object[] { 12, 12 } },
		{ "csStoryOptionMenu.ticketToggles.group", new object[] { 13, 13 } }, { "csStoryOptionMenu.autoToggles.group", new object[] { 14, 14 } },
		{ "csStoryOptionMenu.skipToggles.group", new object[] { 15, 15 } },
		// SUMATORI's quiz: the answer cards are choices 1 to 4.
		{ "csSumatoriStoryResultQuizGame._cards.number", new object[] { 1, 2, 3, 4 } },
		// THIEF's doubt part: the key and the closing swipe follow a finger anywhere on the screen; each door takes the key over
		// its own area.
		{ "csDoubtPartKey._touchFollow.touchArea", new object[] { new Rect(-640f, -1136f, 1280f, 2272f) } },
		{ "csDoubtPartAction._touchFollow.touchArea", new object[] { new Rect(-640f, -1136f, 1280f, 2272f) } },
		{ "csDoubtPartPage._leftTrueDoor._doorArea", new object[] { new Rect(-300f, -150f, 200f, 300f) } },
		{ "csDoubtPartPage._rightDoubtDoor._doorArea", new object[] { new Rect(100f, -150f, 200f, 300f) } },
		// The staff roll's speed slider stands at normal speed (csStaffRollPage.OnSpeedChanged: 0.5 is 1x).
		{ "csStaffRollPage._sliderSpeed.mValue", new object[] { 0.5f } },
		// THIEF's map: its side-story picks, one a side story.
		{ "csStoryMapThiefViaCoverFlowSidePickupList._items.name", new object[] { "SidePickup0", "SidePickup1" } },
		// The story's skip button, shown and hidden by its switcher.
		{ "csSkipButtonVisibleSwitcher._objBtn.name", new object[] { "StorySkipBtn" } },
		// SUMATORI's story result: the paper animation's frames are drawn through its texture's material.
		{ "csTexturePaperAnimation._tex.mMat", new object[] { new Material((Shader)null) } },
	};

	// The events the select screens' clips call at their ends: the buttons open after the show clip, the pick is
	// reported after the answer clip.
	static readonly Dictionary<string, string> ClipEvents = new Dictionary<string, string>
	{
		{ "DoubtSelectShow", "finishedShowAnimation" }, { "DoubtLastSelectShow", "finishedShowAnimation" },
		{ "DoubtSelectCorrect", "finishedHideAnimation" }, { "DoubtSelectInCorrect", "finishedHideAnimation" },
		{ "DoubtLastSelectCorrect", "finishedHideAnimation" }, { "DoubtLastSelectInCorrect", "finishedHideAnimation" },
		{ "SelectNormal02", "finishedShowAnimation02" }, { "SelectNormal03", "finishedShowAnimation03" },
		{ "SelectNormalClose01", "finishedSelectedAnimation" }, { "SelectNormalClose02", "finishedSelectedAnimation" },
		{ "SelectNormalClose03", "finishedSelectedAnimation" }, { "SelectDobon", "finishedShowAnimation" },
		{ "SelectDobonSelect01", "finishedHideAnimation" }, { "SelectDobonSelect02", "finishedHideAnimation" },
		{ "SelectRoute", "finishedShowAnimation" }, { "SelectRouteClose", "finishedCloseAnimation" },
		// THIEF's story menu: one clip, played forwards to open and backwards to close, marks both ends.
		{ "Menu", "evAniOpenStart,evAniOpenFinish" },
		// SUMATORI's info room: its own clip shows the character's words, then opens the room's buttons.
		{ "SumatoriInfoRoomPage(Clone)", "evAnimationShowMessage,evAnimationShowFinished" },
		// DETECT2's liar selection: each clip marks its start and its end (the one a play in its direction reaches last counts).
		{ "StoryResultDetectLiarsOpening", "OnAmountZero,OnAmountOne" },
		{ "StoryResultDetectLiarsCharacter1", "OnAmountZero,OnAmountOne" }, { "StoryResultDetectLiarsCharacter2", "OnAmountZero,OnAmountOne" },
		{ "StoryResultDetectLiarsCharacter3", "OnAmountZero,OnAmountOne" }, { "StoryResultDetectLiarsSpeech1", "OnAmountZero,OnAmountOne" },
		{ "StoryResultDetectLiarsSpeech2", "OnAmountZero,OnAmountOne" }, { "StoryResultDetectLiarsSpeech3", "OnAmountZero,OnAmountOne" },
		// SUMATORI's quiz: its own opening clip opens the play and skip buttons; the result's clip shows the prize, then lets it be left.
		{ "StoryResultSumatoriQuiz(Clone)", "evFinishOpeningAnimation" }, { "StoryResultSumatoriQuizResult(Clone)", "evMessageStart,evFinishAnimation" },
		// SUMATORI's story result: its Animator's entry state shows the character, the trigger then shows the cards to flip.
		{ "StoryResultSumatoriStoryResult(Clone)", "evFinishedCharacterAnimation" }, { "showContent", "PlayFlipAnimation" },
		// THIEF's last chapter selection: the show clips open the choices, a choice's clip reports the pick.
		{ "LastSelectShow", "evAnimationShowFinished" }, { "LastSelectShowWithoutWord", "evAnimationShowFinished" },
		{ "LastSelect00", "evAnimationSelectFinished" }, { "LastSelect01", "evAnimationSelectFinished" },
	};

	public GameHost(string dataDir, string documentsPath)
	{
		foreach (KeyValuePair<string, string> clip in ClipEvents) EngineHost.ClipEvents[clip.Key] = clip.Value;
		// The prefabs that hold an Animator (its entry state's events in ClipEvents).
		EngineHost.Animators.Add("StoryResultSumatoriStoryResult(Clone)");
		foreach (KeyValuePair<string, string> same in SameObjects) EngineHost.SameObjects[same.Key] = same.Value;
		foreach (KeyValuePair<string, string> nested in NestedObjects) EngineHost.NestedObjects[nested.Key] = nested.Value;
		foreach (KeyValuePair<string, KeyValuePair<int, Type>> children in Children) EngineHost.Children[children.Key] = children.Value;
		foreach (KeyValuePair<string, string> wired in Wired) EngineHost.Wired[wired.Key] = wired.Value;
		foreach (string empty in EmptyFields) EngineHost.EmptyFields.Add(empty);
		foreach (string hidden in HiddenFields) EngineHost.HiddenFields.Add(hidden);
		foreach (KeyValuePair<string, Vector3> position in Positions) EngineHost.Positions[position.Key] = position.Value;
		foreach (KeyValuePair<string, int> array in CreditArrays) EngineHost.ArrayLengths[array.Key] = array.Value;
		foreach (KeyValuePair<string, int> array in ShopArrays) EngineHost.ArrayLengths[array.Key] = array.Value;
		foreach (KeyValuePair<string, int> array in OpinionArrays) EngineHost.ArrayLengths[array.Key] = array.Value;
		foreach (KeyValuePair<string, int> array in StoryArrays) EngineHost.ArrayLengths[array.Key] = array.Value;
		foreach (KeyValuePair<string, object[]> cards in ElementValues)
		{
			EngineHost.ArrayLengths[cards.Key.Substring(0, cards.Key.LastIndexOf('.'))] = cards.Value.Length;
			EngineHost.ElementValues[cards.Key] = cards.Value;
		}
		StartServer(dataDir);
		// (C reads its settings once, after the server is up.)
		// MONEY's story scene holds no progress bar: the bar reads THIEF's story data (csStoryThiefPlayProgressBar), which MONEY's is not.
		if (C.kPROJECT == C.PROJECT.MONEY) EngineHost.EmptyFields.Add("csStoryUserStatusView._progressBar");
		// The history's entries: the prefabs the history popup instantiates, one a line with the speaker's name, one without.
		EngineHost.FieldHolds["csStoryHistory2Popup._prefabMessage"] = typeof(csStoryHistoryMessageItem);
		EngineHost.FieldHolds["csStoryHistory2Popup._prefabOnlyMessage"] = typeof(csStoryHistoryOnlyMessage);
		EngineHost.FieldHolds["csSkipButtonVisibleSwitcher._objBtn"] = typeof(csStorySkipBtn);
		EngineHost.Reset(documentsPath);
		foreach (KeyValuePair<string, Type> page in TopPages) EngineHost.PrefabHolds[page.Key] = page.Value;
		foreach (KeyValuePair<string, Type> view in ResultViews) EngineHost.PrefabHolds["Project/" + view.Key] = view.Value;
		// The free coin list (help page) is loaded as a base page.
		foreach (string edition in new[] { "Thief", "Detect", "Detect2", "Sumatori", "Money" })
			EngineHost.PrefabHolds["Project/" + edition + "/Prefabs/Help/Detect2FreeCoinListPage"] = typeof(csDetect2FreeCoinListPage);
		foreach (KeyValuePair<string, Type> scene in Scenes)
		{
			Type type = scene.Value;
			EngineHost.RegisterScene(scene.Key, () => BuildScene(type));
		}
	}

	// What a scene holds that no code creates: the story's auto-play and skip buttons (the story tells the skip button to
	// redraw, "kobstoryautobtnstatus"; the skip button lies under its switcher, which shows it while the story can be skipped).
	static readonly Dictionary<Type, Type[]> SceneParts = new Dictionary<Type, Type[]>
	{
		{ typeof(csStory), new[] { typeof(csStoryAutoPlayBtn), typeof(csSkipButtonVisibleSwitcher) } },
	};

	// A scene as Unity would load it: the UI root tagged "MainRoot" holding the scene's class
	// (the scene class creates the GameManager object when there is none yet).
	static void BuildScene(Type sceneType)
	{
		// The result scene's root is named for it: its views find it by name (csStoryResultBase.Awake).
		GameObject root = new GameObject(sceneType == typeof(csStoryResult) ? "StoryResult" : "MainRoot");
		root.tag = "MainRoot";
		// Each scene has its camera tagged MainCamera, as a Unity scene does.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// NGUI's UI camera: orthographic, one unit from the centre to the top of the screen.
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		// The video ads that each scene holds: their manager and the ad SDK's object it is given (csAdfuriManager.au).
		EngineHost.AddFilledComponent(new GameObject("AdfuriManager"), typeof(csAdfuriManager));
		EngineHost.AddFilledComponent(root, sceneType);
		Type[] parts;
		if (SceneParts.TryGetValue(sceneType, out parts))
			foreach (Type part in parts)
			{
				GameObject go = new GameObject(part.Name.Substring(2));
				go.transform.SetParent(root.transform, false);
				EngineHost.AddFilledComponent(go, part);
			}
		// The login page's download part waits for the page (after the terms) instead of starting by itself.
		if (sceneType == typeof(csLogin))
			foreach (csResourcesDownload part in root.GetComponentsInChildren<csResourcesDownload>(true)) part.playAutomatically = false;
	}

	public void Boot()
	{
		SceneManager.LoadScene("TITLE");
		EngineHost.RunFrame();
	}

	public string Run(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
		case "frames": EngineHost.RunFrames(int.Parse(arg)); return "";
		case "wait": return EngineHost.RunUntilIdle(3000) ? "" : "still busy";
		case "screen": return Screen();
		case "tap": return Tap(arg) || PressGuiButton(arg) ? "" : "no active object or GUI button named " + arg;
		case "set": return Set(arg) ? "" : "no active field named " + arg.Split(' ')[0];
		case "key": EngineHost.KeyUp = arg; EngineHost.RunFrame(); return "";
		case "drag": return Drag(arg) ? "" : "no active objects named " + arg;
		case "": return "";
		default: return "commands: frames N, wait, screen, tap NAME, set NAME VALUE, key NAME (a key pressed and released, e.g. escape), drag NAME TARGET, quit";
		}
	}

	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
		csGameManager gm = GameObject.FindGameObjectWithTag("GameManager") != null ? C.GM() : null;
		if (gm != null && gm.SwapData != null) sb.AppendLine("swap: " + SwapText(gm.SwapData));
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject root in EngineHost.Roots)
		{
			Print(root.transform, 0, sb, seen);
		}
		if (EngineHost.GuiButtons.Count > 0) sb.AppendLine("GUI buttons: " + string.Join(", ", EngineHost.GuiButtons));
		return sb.ToString();
	}

	// What the scene was entered with: the swap data's class and its plain values (ids, flags, numbers).
	static string SwapText(object swap)
	{
		List<string> parts = new List<string> { swap.GetType().Name };
		foreach (PropertyInfo p in swap.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			if (p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive || p.PropertyType.IsEnum))
				parts.Add(p.Name + "=" + p.GetValue(swap));
		foreach (FieldInfo f in swap.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType == typeof(string) || f.FieldType.IsPrimitive || f.FieldType.IsEnum) parts.Add(f.Name + "=" + f.GetValue(swap));
		return string.Join(" ", parts);
	}

	// seen: how many objects of each name came before, in the order `tap NAME#N` counts them (a later one is marked [#N]).
	static void Print(Transform t, int depth, StringBuilder sb, Dictionary<string, int> seen)
	{
		if (!t.gameObject.activeInHierarchy) return;
		int n = seen.GetValueOrDefault(t.name) + 1;
		seen[t.name] = n;
		string shown = null;
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is csPopupComponentBase) shown = "[popup " + c.GetType().Name + "]" + Handlers(c);
			else if (c is csFullSCComponentBase) shown = "[page " + c.GetType().Name + "]" + Handlers(c);
			else if (c is UILabel && ((UILabel)c).enabled && !string.IsNullOrEmpty(((UILabel)c).text)) shown = "\"" + ((UILabel)c).text.Replace("\n", " / ") + "\"";
			else if (c is UISprite && ((UISprite)c).enabled && !string.IsNullOrEmpty(((UISprite)c).spriteName)) shown = "sprite " + ((UISprite)c).spriteName;
			else if (c is UITexture && ((UITexture)c).enabled && ((UITexture)c).mainTexture != null) shown = "texture " + ((UITexture)c).mainTexture.name;
			if (shown != null) break;
		}
		if (shown == null && !t.gameObject.CompareTag("GameManager")) shown = Tappable(t.gameObject);
		if (shown != null) sb.Append(' ', depth * 2).Append(t.name).Append(": ").Append(shown).AppendLine(n > 1 ? " [#" + n + "]" : "");
		foreach (Transform child in t) Print(child, shown != null ? depth + 1 : depth, sb, seen);
	}

	// What a tap on an object without words does: its button's handlers, a toggle's or slider's value, or OnClick of its scripts.
	static string Tappable(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && button.enabled)
		{
			List<string> calls = button.onClick.ConvertAll(d => d.methodName);
			return "[button" + (button.isEnabled ? "" : " disabled") + (calls.Count > 0 ? " " + string.Join(" ", calls) : "") + "]";
		}
		if (go.GetComponent<UIToggle>() != null) return "[toggle " + go.GetComponent<UIToggle>().value + "]";
		if (go.GetComponent<UIProgressBar>() != null) return "[slider " + go.GetComponent<UIProgressBar>().value + "]";
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
		{
			if (b.GetType().Assembly == typeof(GameObject).Assembly) continue;
			string handlers = Handlers(b);
			if (handlers.Length > 0 || b.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
				return "[" + b.GetType().Name + "]" + handlers;
		}
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) return "[listener " + listener.onClick.Method.Name + "]";
		// What a touch manager's player drags (its items) and where to (its areas); the doubt part's key and doors.
		Component[] parts = go.GetComponents<Component>();
		if (parts.Length > 1 && NGUITools.FindInParents<csTouchItemManager>(go) != null) return "[" + parts[1].GetType().Name + "]";
		foreach (Component c in parts)
			if (c is csTouchFollow || c is csDoubtPartDoor) return "[" + c.GetType().Name + "]";
		return null;
	}

	static readonly string[] Messages = { "OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnClick", "OnPress", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus" };

	// The handlers a page's or popup's buttons call (their prefabs are not here): parameterless On* methods of its class, but
	// for those whose button the stand-in prefab holds hidden.
	static string Handlers(Component c)
	{
		List<string> names = new List<string>();
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name.StartsWith("On") && m.GetParameters().Length == 0 && Array.IndexOf(Messages, m.Name) < 0 && !names.Contains(m.Name)
					&& Shown(WiredButton(c.transform, m.Name))) names.Add(m.Name);
		return names.Count == 0 ? "" : " buttons: " + string.Join(" ", names);
	}

	// What a tap on that object does in Unity: OnClick on its components (a UIButton runs its onClick);
	// "tap NAME METHOD" is a tap on the button that the object's prefab wires to METHOD.
	public bool Tap(string what)
	{
		string[] parts = what.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length > 0 ? Find(parts[0]) : null;
		// A name with spaces ("QuestPageItem 1") is taken word by word until an object has it.
		int words = 1;
		while (go == null && words < parts.Length) go = Find(string.Join(" ", parts, 0, ++words));
		if (go == null) return false;
		string method = parts.Length > words ? parts[words] : "OnClick";
		// A button the prefab wires to the method is tapped itself; a hidden or disabled button takes no tap (NGUI turns its
		// collider off).
		UIButton wired = parts.Length > words ? WiredButton(go.transform, method) : null;
		if (wired != null) { go = wired.gameObject; method = "OnClick"; }
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && (!button.isEnabled || !go.activeInHierarchy))
		{
			EngineHost.RunFrame();
			return true;
		}
		// A list item's button wired to a handler of the list above it (NGUI's UIButtonMessage) sends the item itself.
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		MonoBehaviour list = null;
		bool own = parts.Length <= words;
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) own |= b.GetType().GetMethod(method, flags) != null;
		for (Transform t = go.transform.parent; !own && t != null && list == null; t = t.parent)
			foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
				if (list == null && b.GetType().GetMethod(method, flags, null, new[] { typeof(GameObject) }, null) != null) list = b;
		// A handler reached through the tapped object's button sees that button as UIButton.current, as NGUI sets it.
		UIButton before = UIButton.current;
		if (method != "OnClick") UIButton.current = button;
		try
		{
			if (list != null) list.SendMessage(method, go, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		finally { UIButton.current = before; }
		EngineHost.RunFrame();
		return true;
	}

	// The button at or below t whose onClick calls the method: a shown one, else a hidden one.
	static UIButton WiredButton(Transform t, string method)
	{
		UIButton hidden = null;
		foreach (UIButton b in t.GetComponentsInChildren<UIButton>(true))
			if (b.onClick.Exists(d => d.methodName == method))
			{
				if (Shown(b)) return b;
				hidden = hidden ?? b;
			}
		return hidden;
	}

	// No button, or one that is active and drawn (a button turned off is neither drawn nor tapped).
	static bool Shown(UIButton b)
	{
		return b == null || (b.enabled && b.gameObject.activeInHierarchy);
	}

	// A finger put on NAME and lifted where TARGET is. In a scroll view the content moves by that much and, let go, the view
	// reports the drag's end (onDragFinished: a centring centres its nearest child); elsewhere the finger is a touch
	// (Input.touches) that moves over frames.
	public bool Drag(string what)
	{
		string[] parts = what.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length == 2 ? Find(parts[0]) : null, target = parts.Length == 2 ? Find(parts[1]) : null;
		if (go == null || target == null) return false;
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(go);
		if (view != null)
		{
			Transform frame = view.transform.parent ?? view.transform;
			view.MoveRelative(frame.InverseTransformPoint(target.transform.position) - frame.InverseTransformPoint(go.transform.position));
			EngineHost.RunFrame();
			if (view.onDragFinished != null) view.onDragFinished();
			EngineHost.RunFrames(30);
			return true;
		}
		Vector2 from = ScreenPoint(go, go), to = ScreenPoint(target, go);
		const int steps = 10;
		for (int i = 0; i <= steps + 1; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : i <= steps ? TouchPhase.Moved : TouchPhase.Ended;
			EngineHost.Touches = new[] { new Touch { position = Vector2.Lerp(from, to, Mathf.Min(i, steps) / (float)steps), phase = phase } };
			EngineHost.RunFrame();
		}
		EngineHost.Touches = null;
		EngineHost.RunFrame();
		return true;
	}

	// Where on the screen an object is, in the frame of what is dragged: the scene's UI root scales its contents to the screen's
	// height (NGUI's UIRoot, C.kSC_HEIGHT high), which the UI camera shows.
	static Vector2 ScreenPoint(GameObject go, GameObject dragged)
	{
		Transform frame = dragged.transform.parent ?? dragged.transform;
		Vector3 local = frame.InverseTransformPoint(go.transform.position) * (2f / C.kSC_HEIGHT);
		return Camera.main.WorldToScreenPoint(local);
	}

	// A press on the debug GUI button (OnGUI) with that text, in the next frame's GUI pass.
	public bool PressGuiButton(string text)
	{
		EngineHost.GuiPress = text;
		EngineHost.PressedGuiButton = false;
		EngineHost.RunFrame();
		return EngineHost.PressedGuiButton;
	}

	// What a person types into a field or drags a slider to: "set NAME VALUE" gives the object's UIInput
	// (or, without one, the label that shows the typed text) the text, or its slider the value.
	// NAME may go on with "/child" names below the first object found.
	public bool Set(string what)
	{
		string[] parts = what.Split(new[] { ' ' }, 2);
		string[] path = parts[0].Split('/');
		GameObject go = Find(path[0]);
		for (int i = 1; go != null && i < path.Length; i++)
		{
			Transform t = go.transform.Find(path[i]);
			go = t != null ? t.gameObject : null;
		}
		if (go == null) return false;
		string value = parts.Length > 1 ? parts[1].Replace("\\n", "\n") : "";
		UIInput input = go.GetComponent<UIInput>();
		UIProgressBar slider = go.GetComponent<UIProgressBar>();
		if (input != null) input.value = value;
		else if (slider != null) slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		else if (go.GetComponent<UILabel>() != null) go.GetComponent<UILabel>().text = value;
		else return false;
		EngineHost.RunFrame();
		return true;
	}

	// The active object of that name; "NAME#N": the N-th of several, in the order `screen` lists them.
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#');
		int n = 1;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
		else n = 1;
		foreach (GameObject root in EngineHost.Roots)
		{
			GameObject found = Find(root.transform, name, ref n);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject Find(Transform t, string name, ref int n)
	{
		if (!t.gameObject.activeInHierarchy) return null;
		if (t.name == name && --n == 0) return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = Find(child, name, ref n);
			if (found != null) return found;
		}
		return null;
	}
}
