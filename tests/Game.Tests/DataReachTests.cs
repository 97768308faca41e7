// What the data lets a player reach from a first start: THIEF's first season played through (its name entry, movie, choices,
// bad ends and season end), the end roll and help's staff roll, SUMATORI's opened file, point packs, the rows the screens read
// and their words.
using System.Linq;
using UnityEngine;
using Xunit;

public class DataReachTests
{
	// THIEF's first start read to the second stage's name entry: the first stage's right choice, its doubt part answered right.
	internal const string ThiefToNameEntry = StoryEndTests.ToDoubtPart + "drag _touchFollow _leftTrueDoor\nwait\nframes 120\n"
		+ "tap _doubtPartResult OnNext\nwait\nframes 120\ndrag _touchFollow _rightDoubtDoor\nwait\nframes 120\ntap _doubtPartResult OnNext\n"
		+ "wait\nframes 300\ntap DoubtPartActionTutorialPopup(Clone) OnClose\nwait\ndrag _leftTrueDoor _rightDoubtDoor\nwait\nframes 300\n";

	// The name given: the stage reads on (auto play) through the greeting and the movie to its choice.
	internal const string ThiefToLastChoice = ThiefToNameEntry + "set inputLastName 山田\nset inputFirstName 花子\n"
		+ "tap RegistNamePopup(Clone) OnOk\nwait\nframes 600\nwait\n";

	// The last choice's right answer: the season's last scene is read to the season's result.
	internal const string ThiefToSeasonEnd = ThiefToLastChoice + "tap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 900\nwait\n";

	// The last choice's wrong answer: its bad end, which ends the season, is read to its end.
	internal const string ThiefToSeasonBadEnd = ThiefToLastChoice + "tap SelectThiefNormal(Clone) OnSelect02\nwait\nframes 900\nwait\n";

	// THIEF's first start read to the first choice.
	internal const string ThiefToFirstChoice = "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n"
		+ "tap Popup(Clone) OnOk\nwait\nframes 300\n";

	// THIEF's first start: the first choice's wrong answer leads to the first bad end, read to its end.
	internal const string ThiefToFirstBadEnd = ThiefToFirstChoice + "tap SelectThiefNormal(Clone) OnSelect02\nwait\nframes 600\nwait\n";

	// A first start on a new device played in this process by the host's commands.
	internal static GameHost Playing(string script)
	{
		GameHost host = Play.Boot();
		foreach (string line in script.Split('\n')) host.Run(line);
		return host;
	}

	static string Text(string name) { return GameHost.Find(name).GetComponent<UILabel>().text; }

	// THIEF's last card names its ending; the true ending picked plays the end roll before its last row and ends the last
	// season there; the map comes back on it, and from then on help offers the staff roll: it plays the credits of
	// t_staffroll and returns to help at its end; seen before, it can be skipped, which ends it at once.
	[Fact]
	public void ThiefsLastChapterPlaysTheEndRollAndHelpThenOffersTheStaffRoll()
	{
		GameHost host = Play.ReturningPlayer();
		for (int i = 0; i < 4; i++) { host.Run("tap _viaCoverFlowController OnNextItem"); host.Run("frames 50"); }
		Assert.Equal("The true ending", Text("_labelChapterNumber"));
		host.Run("tap _viaCoverFlowController OnHelp");
		host.Run("wait");
		Assert.Null(GameHost.Find("_objStaffRollButton"));
		host.Run("tap HelpPage(Clone) OnPrev");
		host.Run("frames 120");

		host.Run("tap ViaCoverFlowItem0004 OnPlayCurrent");
		host.Run("frames 60");
		host.Run("tap _items0 OnTapStage");
		host.Run("tap _items0 OnTapStage");
		host.Run("wait");
		host.Run("frames 600");
		host.Run("wait");
		host.Run("tap StoryResultThiefSeason(Clone) OnStoryMap");
		host.Run("wait");
		Assert.Equal("The true ending", Text("_labelChapterNumber"));
		host.Run("tap _viaCoverFlowController OnHelp");
		host.Run("wait");
		Assert.Contains("_objStaffRollButton: [button OnStaffRoll]", host.Screen());

		host.Tap("HelpPage(Clone) OnStaffRoll");
		host.Run("frames 110");
		Assert.Equal("STAFF_ROLL", Play.Scene);
		Assert.Equal("Illustration", Text("_titleLabel"));
		Assert.Equal("The art team", Text("_label"));
		Assert.Null(GameHost.Find("_objSlider"));
		host.Run("frames 120");
		Assert.Equal("HELP", Play.Scene);
		host.Tap("HelpPage(Clone) OnStaffRoll");
		host.Run("frames 2");
		host.Tap("StaffRollPage(Clone) OnSkip");
		host.Run("frames 40");
		Assert.Equal("HELP", Play.Scene);
	}

	// DETECT's case 01_01_04 (a free side story) picked on the map: its play menu.
	const string DetectCase = "tap DetectStoryMapPage(Clone) OnSubStory\nwait\ntap StoryMapDetectItem004 OnItemSelect\nwait\n";

	// DETECT and DETECT2: the case read up to its selection is not solved yet: the map offers to go on with it
	// (DETECT's play menu, DETECT2's file), going on opens the liar selection, and the liar's lie challenged reads the clear
	// scene. The case's good ending plays the end roll and shows the points the case gives (DETECT: none for the chapter
	// before the selection, ten a chapter of the ending, the total their sum); help then offers the staff roll. The clear
	// scene's header names it.
	[Theory]
	[InlineData("DETECT", Play.EditionStart + DetectCase + "tap _playMenu OnPlayStart\nwait\n" + Play.Read + Play.Read + Play.Read + Play.Read + DetectCase
		+ "screen\ntap _playMenu OnPlayContinue\nwait\nscreen\n", "_labelButtonContinue: \"Continue reading\"", "01_01_04",
		"tap StoryResultDetectLiars(Clone) OnSelect02\nwait\ntap _speechItems0 OnSelectSpeech\nwait\ntap _speechItems0 OnSelectSpeech\nwait\nframes 60\n",
		"tap StoryResultDetectPerfect(Clone) OnMoveHome\nwait\ntap DetectStoryMapPage(Clone) OnHelp\n", 20, "The answer")]
	[InlineData("DETECT2", ResultJobTests.Detect2ToLiars, "JumpSceneId=21_01_01", "21_01_01", "tap StoryResultDetectLiars(Clone) OnSelectCharacter2\nwait\n"
		+ "tap StoryResultDetectLiars(Clone) OnSelectSpeech1\nwait\ntap StoryResultDetectLiars(Clone) OnDicision\nframes 60\n",
		"tap StoryResultDetectPerfect(Clone) OnMoveHome\nwait\ntap Detect2StoryMapPage(Clone) OnHelp\n", 30, "The true ending")]
	public void AnEditionsEndingPlaysTheEndRollAndHelpThenOffersTheStaffRoll(string edition, string toLiars, string map, string liarId, string pick,
		string toHelp, int points, string ending)
	{
		string[] screens = Play.Screens(Play.Host(edition, toLiars + pick + "screen\n" + Play.Read + Play.Read + "frames 600\nwait\n"
			+ Play.Read + Play.Read + "frames 200\nscreen\n" + toHelp + "wait\nscreen"));

		Assert.StartsWith("STORY_MAP", screens[0]);
		Assert.Contains(map, screens[0]);
		Assert.Contains("ResultType=DetectLiars LiarId=" + liarId, screens[1]);
		Assert.StartsWith("STORY\n", screens[2]);
		Assert.Contains("\"The cook never stayed in the kitchen.\"", screens[2]);
		Assert.Contains("_labelSceneSubTitle: \"" + ending + "\"", screens[2]);
		Assert.Contains("[page csStoryResultDetectPerfect]", screens[3]);
		Assert.Contains("_labelAddPoint: \"+" + points + " points\"", screens[3]);
		Assert.Contains("_labelAllPoint: \"Total: " + points + " points\"", screens[3]);
		Assert.StartsWith("HELP", screens.Last());
		Assert.Contains("_objStaffRollButton: [button OnStaffRoll]", screens.Last());
	}

	// MONEY: the first season's last route plays the end roll; the route after it still locked (its season not bought), its
	// end goes back to the map, which still shows it locked; help, opened from the menu of a story played again, then offers
	// the staff roll.
	[Fact]
	public void MoneysLastRoutePlaysTheEndRoll()
	{
		const string Stage = "tap MoneyStoryMapSelectStartPointPopup(Clone) OnMoveStartPoint\nframes 5\nwait\n";
		string[] screens = Play.Screens(Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\n"
			+ "tap StoryMapMoneySeasonItem(Clone) OnItemSelect\nwait\ntap StoryMapMoneyStageItem(Clone) OnItemSelect\nwait\n" + Stage
			+ "tap ReadyStoryPage(Clone) OnMoveStory\nwait\n" + Play.Read + Play.Read + Play.Read + "tap StoryMapMoneyStageItem(Clone)#2 OnItemSelect\nwait\n"
			+ Stage + "tap ReadyStoryPage(Clone) OnMoveStory\nwait\n" + Play.Read + "screen\nframes 600\nwait\nscreen\ntap StoryMapMoneyStageItem(Clone) OnItemSelect\nwait\n"
			+ Stage + "tap Popup(Clone) OnYes\nwait\ntap ReadyStoryPage(Clone) OnMoveStory\nwait\nframes 30\ntap _optionMoneyMenu OnOpenClose\nframes 60\n"
			+ "tap _optionMoneyMenu OnHelp\nwait\nscreen"));

		Assert.Contains("[page csStaffRollPage]", screens[0]);
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.Contains("JumpSceneId=31_01_02_01_01", screens[1]);
		Assert.Contains("_spriteTitle: sprite txt_maptitle32_gray", screens[1]);
		Assert.StartsWith("HELP", screens.Last());
		Assert.Contains("_objStaffRollButton: [button OnStaffRoll]", screens.Last());
	}

	// SUMATORI: the new file its first file's story result opens shows on its card's tap; the second file, solved, plays the
	// end roll, and its story result has its own message; help then offers the staff roll.
	[Fact]
	public void SumatorisFilesOpenOnTheirCardsAndTheSecondPlaysTheEndRoll()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.SumatoriAnswerRead + "frames 200\ntap storyItemPrefab(Clone) OnTouchItem\nwait\nscreen\n"
			+ "tap StoryResultSumatoryOpenedStoryPopup(Clone) OnPressedCancelButton\nwait\n" + Play.SumatoriResultNext
			+ "tap StoryResultSumatoriQuiz(Clone) OnSkip\nwait\ntap Popup(Clone) OnYes\nwait\ntap SumatoriStoryMapPage(Clone) OnPressedPageNext\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap Popup(Clone) OnYes\nwait\n" + Play.Read + Play.Read + Play.Read
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap SumatoriReplayOrContinuePopup(Clone) OnPressedContinueButton\nwait\ndrag LiarItem0000_1 _mindArea\nwait\n"
			+ "drag LiarItem0001_2 _bodyArea\nwait\ntap _buttonDicision\nwait\ntap StoryResultSumatoriLiarsOutroGood(Clone) OnButtonNext\nwait\n"
			+ Play.Read + Play.Read + "frames 600\nwait\n" + Play.Read + "frames 200\nscreen\n" + Play.SumatoriResultNext
			+ "tap SumatoriStoryMapPage(Clone) OnHelp\nwait\nscreen"));

		Assert.Contains("titleLabel: \"The second request\"", screens[0]);
		Assert.Contains("messageLabel: \"No new file for now. Well done.\"", screens[1]);
		Assert.Contains("_objStaffRollButton: [button OnStaffRoll]", screens[2]);
	}

	// THIEF's review prompt (once the second stage is read) opens the store's review page; a review is no share.
	[Fact]
	public void TheReviewPromptOpensTheReviewPage()
	{
		GameHost host = Play.ReturningPlayer(u => u.StageStates["01_01_02"] = "read");
		int opened = EngineHost.OpenedUrls.Count;
		host.Tap("ReviewPleasePopup(Clone) OnReview");
		host.Run("wait");

		Assert.Equal("https://example.com/review/ios", EngineHost.OpenedUrls.Skip(opened).Single());
		host.Tap("_viaCoverFlowController OnMoveGachaMission");
		host.Run("wait");
		Assert.Contains("_labelNotClearTitle: \"Share the game once.\"", host.Screen());
	}

	// The images a scenario names have their rows: a side story's cafe is drawn (blank) without a data error.
	[Fact]
	public void ASideStorysImagesHaveTheirRows()
	{
		GameHost host = Play.ReturningPlayer();
		string log = HostScreenTests.Log(host, "tap _viaCoverFlowController OnMoveSideStoryList", "frames 120", "tap AnotherStoryListPage(Clone) OnPlay", "wait", "frames 60");

		Assert.Equal("STORY", Play.Scene);
		Assert.DoesNotContain("Error: data is", log);
	}

	// The resend popup of a request the server refuses (a season's play, its coins spent elsewhere after the map was drawn):
	// its Retry button sends the request again, its Title button goes to the title.
	[Fact]
	public void TheResendPopupsButtonsDoWhatTheySay()
	{
		GameHost host = Play.ReturningPlayer(u => u.FreeCoin = 300);
		host.Server.Users[C.GM().GameInfo.UserInfo.UserID].FreeCoin = 0;
		int sent = host.Server.Log.Count;
		host.Tap(Object.FindObjectsOfType<csStoryMapThiefViaCoverFlowItem>().Single(c => c.StageData.StageId == "04_01_01").name + " OnPlayCurrent");
		host.Run("wait");
		Assert.Equal("Retry", Text("_btnYes"));
		Assert.Equal("Title", Text("_btnNo"));

		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");
		Assert.Equal(2, host.Server.Log.Skip(sent).Count(p => p == "/apiScenario/getScenario"));
		host.Tap("Popup(Clone) OnNo");
		host.Run("frames 1");
		Assert.Equal(csGameManager.SceneState.TITLE, C.GM().SwapData.PrevScene);
	}

	// Before the first download: the terms refused, and the back key on the terms popup (MONEY), show words.
	[Fact]
	public void TheFirstStartsPopupsSpeakWordsBeforeTheDownload()
	{
		string[] screens = Play.Screens(Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnNO\nwait\nscreen\ntap Popup(Clone) OnOk\nwait\n"
			+ "key escape\nwait\nscreen"));

		Assert.Contains("lbTitle: \"Terms of use\"", screens[0]);
		Assert.Contains("lbMessage: \"Please agree to the terms of use to play.\"", screens[0]);
		Assert.Contains("lbMessageOnly: \"Quit the game?\"", screens[1]);
		Assert.Contains("_btnYes: \"Yes\"", screens[1]);
	}
}
