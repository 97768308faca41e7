// The story's second half as a person plays it through the host: a SUMATORI chapter read row by row, the back key.
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryEndTests
{
	const string Read = "tap MainRoot\nframes 60\nscreen\n";

	// SUMATORI (its story info read as the detective one too): the chapter's rows are shown one by one.
	[Fact]
	public void SumatoriChapterIsReadRowByRow()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.EditionStart
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap Popup(Clone) OnYes\nframes 60\nscreen\n" + Read));

		Assert.StartsWith("STORY", screens[0]);
		Assert.Contains("A letter came for the office.", screens[0]);
		Assert.Contains("Someone wants a lie found out.", screens[1]);
	}

	// SUMATORI: the first file's ending read shows its story result with what the server sent: the file its clear opens (a
	// card) and the file's messages; once the cards have flipped, next goes on with the quiz the server says follows.
	[Fact]
	public void SumatoriFileEndingShowsItsStoryResultAndGoesOnWithTheQuiz()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.SumatoriAnswerRead + "screen\n" + Play.SumatoriResultNext + "screen\n"));

		Assert.Contains("[page csSumatoriStoryResultStoryResult]", screens[0]);
		Assert.Single(screens[0].Split('\n'), line => line.StartsWith("  storyItemPrefab(Clone)"));
		Assert.Contains("messageLabel: \"A new file has come in.\"", screens[0]);
		Assert.Contains("[page csSumatoriStoryResultQuiz]", screens[1]);
	}

	// MONEY's back key with no handler of its own: on the top page it asks to quit (no stays, yes quits the game); on the
	// map it asks to leave, and yes goes to the top page.
	[Fact]
	public void MoneyBackKeyLeavesTheMapAndQuitsFromTheTop()
	{
		string[] screens = Play.Screens(Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\nkey escape\nwait\n"
			+ "tap Popup(Clone) OnNo\nwait\ntap TopPage(Clone) OnTapToStart\nwait\nkey escape\nwait\nscreen\ntap Popup(Clone) OnYes\nwait\nscreen\n"
			+ "key escape\nwait\ntap Popup(Clone) OnYes\nwait\nscreen\n"));

		Assert.StartsWith("STORY_MAP", screens[0]);
		Assert.Contains("_btnYes", screens[0]);
		Assert.StartsWith("TOPPAGE", screens[1]);
		Assert.Equal(2, screens.Length);
	}

	// THIEF: the row read last is kept in the stage's file; a second start on the same device (a new user to the server
	// until it keeps its users) goes on from that row, not from the first.
	[Fact]
	public void ThiefSecondStartResumesAtTheRowLeft()
	{
		string documents = "GAME_DATA_PATH=" + Play.NewDocuments();
		const string Start = "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n"
			+ "tap Popup(Clone) OnOk\nwait\nscreen\n";
		// A new player reads on by itself (auto play) to the choice, and leaves there.
		string[] first = Play.Screens(Play.Host("THIEF", Start + "frames 300\nscreen\n", documents));
		string[] second = Play.Screens(Play.Host("THIEF", Start, documents));

		Assert.Contains("The museum called this morning.", first[0]);
		Assert.Contains("Where do we start?", first[1]);
		Assert.StartsWith("STORY", second[0]);
		Assert.Contains("Where do we start?", second[0]);
		Assert.DoesNotContain("The museum called this morning.", second[0]);
	}

	// THIEF: the season's last scene ends the season; the season's result shows what the server sent for the first clear
	// (the count, the coins the doubt part's right answers gave, now among the free coins, the side story the season opens)
	// and its side story button opens the map on it.
	[Fact]
	public void ThiefSeasonResultShowsTheServersClearAndOpensTheSideStory()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToSeasonEnd);

		string screen = host.Screen();
		Assert.Contains("_labelClearCount: \"1\"", screen);
		Assert.Contains("_labelAddCoin: \"20\"", screen);
		Assert.Equal(120, host.Server.Users.Values.Single().FreeCoin);
		Assert.Equal(120, C.GM().GameInfo.StatusInfo.Coin);
		Assert.Contains("_labelSideStory: \"" + C.GM().StrMgr.SceStage.getThiefStageData("01_01_03").StageTitle + "\"", screen);
		Assert.Equal(1, host.Server.Users.Values.Single().SeasonClears["01"]);
		host.Tap("StoryResultThiefSeason(Clone) OnSideStory");
		host.Run("wait");
		Assert.Equal("STORY_MAP", Play.Scene);
	}

	// THIEF: the first stage read to its end (its choice, the tutorial at its end); the next stage is marked for doubts,
	// so its doubt part comes first, with the server's first question; stop asks, and yes leaves for the map.
	internal const string ToDoubtPart = "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap Popup(Clone) OnOk\nwait\n"
		+ "tap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\nframes 300\ntap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 600\nwait\n"
		+ "tap Tutorial(Clone) OnUpdateToStory\nwait\nframes 30\ntap Tutorial(Clone) OnUpdateToStory\nwait\nframes 300\n"
		+ "tap DoubtPartDoorTutorialPopup(Clone) OnClose\nwait\nframes 120\n";

	[Fact]
	public void ThiefDoubtPartFollowsTheStageAndStopLeavesForTheMap()
	{
		string[] screens = Play.Screens(Play.Host("THIEF", ToDoubtPart + "screen\n"
			+ "tap DoubtPartPage(Clone) OnStop\nwait\ntap Popup(Clone) OnYes\nwait\nscreen\n"));

		Assert.StartsWith("DOUBT_PART", screens[0]);
		Assert.Contains("DoubtPartStageId=01_01_02", screens[0]);
		Assert.Contains("_labelNumber: \"1/2\"", screens[0]);
		Assert.Contains("The guard says the door was locked all night.", screens[0]);
		Assert.Contains("_touchFollow: [csTouchFollow]", screens[0]);
		Assert.Contains("_leftTrueDoor: [csDoubtPartDoor]", screens[0]);
		Assert.StartsWith("STORY_MAP", screens[1]);
	}

	// THIEF: a first bad end (the server's first_bad_end_flag; the first choice's wrong answer) offers the return before
	// its end is sent: the return goes to the server, and the bad end is not counted as read. The page telling of it names
	// the chapter and offers it now: its ready page names the chapter, its back goes back to the story, its start reads the
	// chapter again to its choice. The page's other button leads home (the map), where the stage played again offers its choice again.
	[Fact]
	public void ThiefFirstBadEndReturnsToTheBranch()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToFirstBadEnd);
		void Do(string script) { foreach (string line in script.Split('\n')) host.Run(line); }
		Assert.Contains("FirstBadEndPage(Clone): [page csFirstBadEndPage] buttons: OnReturn OnEndScene", host.Screen());

		host.Tap("FirstBadEndPage(Clone) OnReturn");
		host.Run("wait");
		var log = host.Server.Log;
		Assert.Equal("/apiMy/getUserState", log[log.IndexOf("/apiScenario/returnToBranchFromBad") + 1]);
		Assert.DoesNotContain("01_09_01_01_01", host.Server.Users.Values.Single().EndedScenes);
		Assert.Null(GameHost.Find("FirstBadEndPage(Clone)"));
		Assert.Contains("_labelInfo: \"Stage 1\"", host.Screen());
		host.Tap("FirstBadEndReturnCompletePage(Clone) OnStory");
		Assert.Contains("lbMessageOnly: \"Play chapter 01-01 again now?\"", host.Screen());
		Do("tap Popup(Clone) OnYes\nwait");
		string ready = host.Screen();
		Assert.Contains("ReadyStoryPage(Clone): [page csReadyStoryThiefPage]", ready);
		Assert.Contains("_labelStageTitle: \"Stage 1\"", ready);
		Assert.Contains("_labelStageSubTitle: \"The first case\"", ready);
		Do("tap ReadyStoryPage(Clone) OnMoveBack\nwait\nframes 600\nwait");
		Assert.Contains("FirstBadEndPage(Clone)", host.Screen());
		Do("tap FirstBadEndPage(Clone) OnReturn\nwait\ntap FirstBadEndReturnCompletePage(Clone) OnStory\ntap Popup(Clone) OnYes\nwait\n"
			+ "tap ReadyStoryPage(Clone) OnMoveStory\nwait\nframes 300");
		Assert.Contains("_labelQuestion: \"Where do we start?\"", host.Screen());

		Do("tap SelectThiefNormal(Clone) OnSelect02\nwait\nframes 600\nwait\ntap FirstBadEndPage(Clone) OnReturn\nwait\n"
			+ "tap FirstBadEndReturnCompletePage(Clone) OnMoveHome\nwait");
		// Home is the map.
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Contains("Where do we start?", PlayFirstCard(host));
	}

	// The map's first card played (past the day's stardust popup) to its first choice: the screen.
	static string PlayFirstCard(GameHost host)
	{
		foreach (string line in "tap ThiefStarLoginPopup(Clone) OnTouchResult\nwait\ntap ViaCoverFlowItem0000 OnPlayCurrent\nwait\nframes 300".Split('\n')) host.Run(line);
		return host.Screen();
	}

	// A movie row (its animation "movie", its content the movie's name; the second stage's, after the greeting) plays the
	// movie, marks it watched, and the story goes on after it.
	[Fact]
	public void AMovieRowPlaysItsMovieAndTheStoryGoesOn()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToNameEntry);
		C.GM().GameInfo.AutoPlay = false;
		host.Run("set inputLastName 山田");
		host.Run("set inputFirstName 花子");
		host.Tap("RegistNamePopup(Clone) OnOk");
		host.Run("wait");
		StoryTests.Tap(host);
		Assert.Contains("Welcome,", host.Screen());
		Assert.False(PlayerPrefs.HasKey("movie_opening"));

		StoryTests.Tap(host);
		StoryTests.Tap(host);
		Assert.True(PlayerPrefs.HasKey("movie_opening"));
		Assert.Contains("Who printed it?", host.Screen());
	}

	// DETECT2: the wrong liar's ending read to its end shows the fail page with the server's points for the case; its
	// retry goes back to the liar selection.
	[Fact]
	public void Detect2BadEndingShowsTheFailPageAndRetriesTheLiars()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", ResultJobTests.Detect2ToLiars
			+ "tap StoryResultDetectLiars(Clone) OnSelectCharacter1\nwait\ntap StoryResultDetectLiars(Clone) OnSelectSpeech1\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnDicision\nframes 60\n" + string.Concat(Enumerable.Repeat(Play.Read, 4))
			+ "screen\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nscreen\n"));

		Assert.Contains("[page csStoryResultDetectFail]", screens[2]);
		Assert.Contains("_labelAddExp: \"+30 points\"", screens[2]);
		Assert.Contains("ResultType=DetectLiars", screens[3]);
	}

	// THIEF: a first bad end before the season's end, its return declined: the end goes to the server and the fail result
	// offers the stage again; the retry sends it and the player's state, then goes to the top page, which starts as after
	// the login and moves on to the map; the stage whose choice led to the bad end is read again from that choice.
	[Fact]
	public void ThiefBadEndsFailResultRetriesTheStage()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToFirstBadEnd);
		host.Tap("FirstBadEndPage(Clone) OnEndScene");
		host.Run("wait");
		Assert.Contains("[page csStoryResultPage]", host.Screen());
		Assert.Contains("01_09_01_01_01", host.Server.Users.Values.Single().EndedScenes);

		host.Tap("StoryResultKaitouFail(Clone) OnReplay");
		host.Run("wait");
		var log = host.Server.Log;
		Assert.Equal("/apiMy/getUserState", log[log.IndexOf("/apiScenario/doOverAgain") + 1]);
		Assert.DoesNotContain("01_01_01_01_01", host.Server.Users.Values.Single().EndedScenes);
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Contains("Where do we start?", PlayFirstCard(host));
	}

	// THIEF's doubt part played to its end: every answer wrong, its retry starts the doubt part again; then the key dragged
	// to the true door, then to the doubt door, each answer as the server judges it; both right, the closing swipe breaks
	// the glass, the end goes to the server and the stage's story follows.
	[Fact]
	public void ThiefDoubtPartIsAnsweredByTheDoorsToItsEndAndTheStoryFollows()
	{
		const string Next = "wait\nframes 120\nscreen\ntap _doubtPartResult OnNext\nwait\nframes 120\n";
		string[] screens = Play.Screens(Play.Host("THIEF", ToDoubtPart + "drag _touchFollow _rightDoubtDoor\n" + Next
			+ "drag _touchFollow _leftTrueDoor\n" + Next + "frames 180\ntap _doubtPartRetry OnRetry\nwait\nframes 120\nscreen\n"
			+ "drag _touchFollow _leftTrueDoor\n" + Next
			+ "drag _touchFollow _rightDoubtDoor\n" + Next + "frames 180\ntap DoubtPartActionTutorialPopup(Clone) OnClose\nwait\n"
			+ "drag _leftTrueDoor _rightDoubtDoor\nwait\nscreen\n"));

		Assert.Contains("_labelResult: \"He lied about the key.\"", screens[1]);
		Assert.StartsWith("DOUBT_PART", screens[2]);
		Assert.Contains("_labelNumber: \"1/2\"", screens[2]);
		Assert.Contains("_labelResult: \"He told the truth.\"", screens[3]);
		Assert.Contains("_labelResult: \"A lie: the key was his.\"", screens[4]);
		Assert.StartsWith("STORY", screens[5]);
		Assert.Contains("\"Another letter from the museum.\"", screens[5]);
	}
}
