using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
	// The map's way into a THIEF stage (csStoryMapThiefViaCoverFlowItem.OnPlayCurrent → GameHandlerThief), with
	// auto play (on until the options turn it off) as given.
	internal static GameHost ToStory(string stageId, string documents = null, bool autoPlay = false)
	{
		GameHost host = Play.ToMap(documents);
		C.GM().GameInfo.AutoPlay = autoPlay;
		GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, stageId, 0);
		host.Run("wait");
		return host;
	}

	// The first start's own way in: past the notices, the map reads the user's state (getMapUserState) and sends a
	// new player into the first stage; from there the stage asked for is started as the map starts it.
	static GameHost ToStoryAsKnownUser(string stageId)
	{
		GameHost host = Play.ToMap();
		C.GM().GameInfo.AutoPlay = false;
		for (int i = 0; i < 5 && Play.Scene != "STORY"; i++)
		{
			if (GameHost.Find("Popup(Clone)") != null) host.Tap("Popup(Clone) OnOk");
			host.Run("wait");
		}
		GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, stageId, 0);
		host.Run("wait");
		return host;
	}

	// A tap on the story screen once it takes taps; the row is drawn over the next frames.
	internal static void Tap(GameHost host)
	{
		host.Run("frames 30");
		host.Tap("MainRoot");
		host.Run("wait");
		host.Run("frames 30");
	}

	static csStory Story { get { return Object.FindObjectOfType<csStory>(); } }

	static GameServer.User User(GameHost host) { return host.Server.Users.Values.Single(); }

	[Fact]
	public void AStageLoadsItsScenarioAndShowsTheFirstRow()
	{
		GameHost host = ToStory("01_01_01");

		Assert.Equal("STORY", Play.Scene);
		Assert.Contains("/apiScenario/getScenario", host.Server.Log);
		Assert.Equal("01_01_01_01_01", User(host).CurrentScene);
		Assert.Equal(6, Story.ListStoryData.Count);
		Assert.Contains("\"The museum called this morning.\"", host.Screen());
	}

	[Fact]
	public void WithAutoPlayTheStoryReadsOnByItselfToTheChoice()
	{
		GameHost host = ToStory("01_01_01", autoPlay: true);
		host.Run("frames 300");

		Assert.Equal(3, Story.Row.Idx);
		Assert.Contains("\"Where do we start?\"", host.Screen());
	}

	[Fact]
	public void ReadingWithAChoiceEndsTheSceneAndGoesOnToTheNext()
	{
		GameHost host = ToStory("01_01_01");
		Tap(host);
		Assert.Contains("A painting is gone? / Again?", host.Screen());
		Tap(host);
		Assert.Contains("\"Where do we start?\"", host.Screen());

		host.Tap("SelectThiefNormal(Clone) OnSelect01");
		host.Run("wait");
		host.Run("frames 30");
		Assert.Contains("1001", User(host).Choices);
		Assert.Contains("\"The gallery, then.\"", host.Screen());
		Tap(host);
		Assert.Contains("\"Let's go.\"", host.Screen());
		Tap(host);
		Assert.Contains("01_01_01_01_01", User(host).EndedScenes);
		Assert.Equal("01_01_01_02_01", User(host).CurrentScene);
		Assert.Equal("STORY", Play.Scene);
		Assert.Contains("\"The frame is empty.\"", host.Screen());
	}

	[Fact]
	public void ABookmarkSetMidStoryIsWhereTheStoryResumes()
	{
		GameHost host = ToStory("01_01_01");
		Tap(host);

		Story.OnUseSiori("siori01");
		host.Run("wait");
		Assert.Equal("2", User(host).Sioris["01_01_01_01_01"]["siori_idx"]);
		Assert.True(System.IO.File.Exists(ResourcesLoadFromLocal.pathForDocumentsFile("st01_01_01.ztx")));

		// Leaving from the menu goes back to the map, which takes the user on into the stage being read.
		Story.evOptionAbort();
		host.Run("wait");
		List<string> log = host.Server.Log;
		Assert.Contains("/apiMy/getMapUserState", log.Skip(log.IndexOf("/apiScenario/setSiori")));
		Assert.Equal("/apiScenario/getScenario", log.Last());
		Assert.Equal("STORY", Play.Scene);
		Assert.Equal(2, Story.Row.Idx);
		Assert.Contains("A painting is gone? / Again?", host.Screen());
	}

	// THIEF's first scene read through its choice to the next, whose scenario has no rows (its file left out of a copy of the
	// data): the loading says the story could not be read, and its OK leaves the loading for the scene read before, which
	// plays again under its own header.
	[Fact]
	public void AnEmptyScenarioIsReportedAndLeavesTheLoading()
	{
		string data = Play.NewDocuments();
		foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(Play.Root, "data"), "*", System.IO.SearchOption.AllDirectories))
		{
			string copy = System.IO.Path.Combine(data, System.IO.Path.GetRelativePath(System.IO.Path.Combine(Play.Root, "data"), file));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
			if (!copy.EndsWith("01_01_01_02_01.xml")) System.IO.File.Copy(file, copy);
		}
		string[] screens = Play.Screens(Play.Host("THIEF", DataReachTests.ThiefToFirstChoice + "tap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 600\nwait\n"
			+ "screen\ntap Popup(Clone) OnOk\nwait\nframes 300\nscreen", "GAME_DATA_DIR=" + data));

		Assert.StartsWith("LOAD_STORY", screens[0]);
		Assert.Contains("\"The story data could not be read. / (code 7507)\"", screens[0]);
		Assert.StartsWith("STORY\n", screens[1]);
		Assert.Contains("_labelTitle: \"Chapter 1-1\"", screens[1]);
		Assert.Contains("_labelSceneSubTitle: \"Scene 1\"", screens[1]);
	}

	// The header's one menu (csStoryMenuMoney, THIEF's branches): it opens and closes on its clip, and its map button, once
	// asked, leaves the story of a player past the first one for the map.
	[Fact]
	public void TheStoryMenuOpensClosesAndLeavesForTheMap()
	{
		GameHost host = Play.ReturningPlayer();
		C.GM().GameInfo.AutoPlay = false;
		host.Tap("ViaCoverFlowItem0000 OnPlayCurrent");
		host.Run("wait");
		csStoryMenuMoney menu = Story.UserStatusView.OptionMoneyMenu;

		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		Assert.True(menu.IsOpen);
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		Assert.False(menu.IsOpen);

		int asked = host.Server.Log.Count;
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		host.Tap("_optionMoneyMenu OnMap");
		host.Run("wait");
		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");
		Assert.Contains("/apiMy/getMapUserState", host.Server.Log.Skip(asked));
	}

	// The story's menu (csStoryMenuMoney, THIEF's branches): the backlog lists the rows read so far with their
	// speakers; the settings' skip switch reads on to the choice; a player still on the first story is told the map
	// can't be opened yet.
	[Fact]
	public void TheMenuShowsTheBacklogTurnsSkipOnAndKeepsAFirstPlayerInTheStory()
	{
		GameHost host = ToStoryAsKnownUser("01_01_01");
		Tap(host);
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		host.Tap("_optionMoneyMenu OnHistory");
		host.Run("wait");
		string backlog = host.Screen();
		Assert.Contains("StoryHistory2Popup(Clone)", backlog);
		Assert.Contains("_labelName: \"[FFFFFF]Detective[-]\"", backlog);
		Assert.Contains("_labelContent: \"The museum called this morning.\"", backlog);
		// Closing the backlog closes the menu too.
		host.Tap("StoryHistory2Popup(Clone) OnClose");
		host.Run("frames 60");
		Assert.False(Story.UserStatusView.OptionMoneyMenu.IsOpen);

		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		host.Tap("_optionMoneyMenu OnMap");
		host.Run("wait");
		Assert.Contains(GameHost.Find("Popup(Clone)").GetComponentsInChildren<UILabel>(), l => l.text == "You cannot leave the story during your first play.");
		host.Tap("Popup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal("STORY", Play.Scene);

		host.Tap("_optionMoneyMenu OnSetting");
		host.Run("wait");
		Assert.Contains("_labelTitle: \"Skip text up to the next choice\"", host.Screen());
		host.Tap("MutableOption07SkipSwitch OnSwitch");
		host.Tap("MutableOptionPopup(Clone) OnClose");
		host.Run("frames 300");
		Assert.Equal(3, Story.Row.Idx);
		Assert.Contains("_labelQuestion: \"Where do we start?\"", host.Screen());

		// The choice taken stands in the backlog.
		host.Tap("SelectThiefNormal(Clone) OnSelect01");
		host.Run("wait");
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Run("frames 60");
		host.Tap("_optionMoneyMenu OnHistory");
		host.Run("wait");
		Assert.Contains(">> The gallery", host.Screen());
	}

	// Name entry (the second stage, after its doubt part): a row that asks for the name waits for the popup; a name it
	// refuses (not Japanese) is told and not sent; the name taken, without its spaces, is registered and read into the next row.
	[Fact]
	public void AStoryAsksForTheNameAndGreetsThePlayerByIt()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToNameEntry);
		C.GM().GameInfo.AutoPlay = false;
		Assert.NotNull(GameHost.Find("RegistNamePopup(Clone)"));
		host.Run("set inputLastName ");
		host.Tap("RegistNamePopup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal("Please enter your family name.", GameHost.Find("RegistNamePopup(Clone)").transform.Find("lbAlert").GetComponent<UILabel>().text);

		host.Run("set inputLastName Smith");
		host.Run("set inputFirstName Jo");
		host.Tap("RegistNamePopup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal("Please write your family name in Japanese letters (kana or kanji).", GameHost.Find("RegistNamePopup(Clone)").transform.Find("lbAlert").GetComponent<UILabel>().text);
		Assert.DoesNotContain("/apiMy/registUserName", host.Server.Log);

		host.Run("set inputLastName 山田");
		host.Run("set inputFirstName 花 子");
		host.Tap("RegistNamePopup(Clone) OnOk");
		host.Run("wait");
		Assert.Equal("山田花子", User(host).Name);
		Tap(host);
		Assert.Contains("Welcome, 山田 花子.", host.Screen());
	}

	// A bad end (a named end type) that ends the season (the last choice's wrong answer) offers to try the last choice
	// again: yes reads the choice's scene again in the story, under that scene's header. The bad end is no clear: the right
	// answer then clears the season for the first time, with its result; played again from the map, the second clear goes
	// home (the next season out is no last season).
	[Fact]
	public void ABadEndOffersToRetryTheLastChoice()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToSeasonBadEnd);

		Assert.Contains("2002", User(host).Choices);
		Assert.Contains("01_09_05_01_01", User(host).EndedScenes);
		Assert.Contains(GameHost.Find("Popup(Clone)").GetComponentsInChildren<UILabel>(), l => l.text == "This is not the best ending. Try the last choice again?");
		host.Tap("Popup(Clone) OnYes");
		host.Run("wait");
		host.Run("frames 30");

		Assert.Equal("STORY", Play.Scene);
		Assert.Equal("01_01_02_01_01", User(host).CurrentScene);
		Assert.Equal("Another letter from the museum.", Story.ListStoryData[0].content);
		Assert.Contains("_labelTitle: \"Chapter 2-1\"", host.Screen());
		Assert.Contains("_labelSceneSubTitle: \"Scene 1\"", host.Screen());

		foreach (string line in "frames 300\ntap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 900\nwait".Split('\n')) host.Run(line);
		Assert.Contains("_labelClearCount: \"1\"", host.Screen());
		Assert.Null(Object.FindObjectOfType<csStoryMapThiefSelectLastPopup>());
		foreach (string line in ("tap StoryResultThiefSeason(Clone) OnStoryMap\nwait\ntap ThiefStarLoginPopup(Clone) OnTouchResult\nwait\n"
			+ "tap _viaCoverFlowController OnNextItem\nframes 50\ntap ViaCoverFlowItem0001 OnPlayCurrent\nwait\nframes 300\n"
			+ "tap SelectThiefNormal(Clone) OnSelect01\nwait\nframes 900\nwait").Split('\n')) host.Run(line);
		Assert.Equal(2, User(host).SeasonClears["01"]);
		Assert.Equal("STORY_MAP", Play.Scene);
	}

	// The bad end's other answer: declining shows the season's result, whose next story goes home.
	[Fact]
	public void ABadEndDeclinedShowsTheSeasonsResult()
	{
		GameHost host = DataReachTests.Playing(DataReachTests.ThiefToSeasonBadEnd);
		host.Tap("Popup(Clone) OnNo");
		host.Run("wait");
		Assert.NotNull(Object.FindObjectOfType<csStoryResultThiefSeason>());
		host.Tap("StoryResultThiefSeason(Clone) OnNextStory");
		host.Run("wait");
		Assert.Equal("STORY_MAP", Play.Scene);
	}

	// Skip (GameInfo.SkipON, which the skip button and the options' switch set): opening the history turns it off
	// before it reads on; left on, it reads on without taps and turns itself off at the choice, which waits.
	[Fact]
	public void SkipStopsForTheHistoryAndAtTheChoice()
	{
		GameHost host = ToStory("01_01_01");
		host.Run("frames 30");
		C.GM().GameInfo.SkipON = true;
		Story.evOptionHistory();
		host.Run("frames 300");
		Assert.False(C.GM().GameInfo.SkipON);
		Assert.Equal(1, Story.Row.Idx);

		C.GM().GameInfo.SkipON = true;
		host.Run("frames 300");
		Assert.Equal(3, Story.Row.Idx);
		Assert.True(Story.isSelectNow);
		Assert.False(C.GM().GameInfo.SkipON);
	}

	// The points asked for are checked before anything is sent: too few shows the shortfall and sends nothing.
	[Fact]
	public void TooFewPointsAreToldAndNothingIsSent()
	{
		GameHost host = Play.ToMap();
		C.GM().GameInfo.StatusInfo.FreeAsPoint = 1;
		SumatoriFileData file = new SumatoriFileData { SceStageId = "15_01_01", strNeedCoin = "2" };
		csSumatoriAskWhetherUsePointPopup.Show(file);
		host.Run("wait");
		int asked = host.Server.Log.Count;
		host.Tap("SumatoriAskWhetherUsePointPopup(Clone) OnPressedConfirmButton");
		host.Run("wait");

		Assert.NotNull(Object.FindObjectOfType<csSumatoriYouHaveNoPoint>());
		Assert.DoesNotContain("/apiScenario/usePointToASStage", host.Server.Log.Skip(asked));
	}

	// RowData: the first row, the next row, a row's link, a choice's jump, and past the end.
	[Fact]
	public void RowsStepFollowLinksAndJumpsAndEndPastTheLast()
	{
		List<SceneData> rows = new List<SceneData> { Row(1, "1", "P", ""), Row(2, "2", "P", "4"), Row(3, "3", "P", ""), Row(4, "4", "Q", "") };
		csStory.RowData row = new csStory.RowData();
		row.setFirstRow(rows);

		row.setNextDataFromSceneData();
		row.setCurrentDataFromSceneData(false);
		Assert.Equal(1, row.Idx);
		row.setNextDataFromSceneData();
		row.setCurrentDataFromSceneData(false);
		Assert.Equal(2, row.Idx);
		row.setNextDataFromSceneData();
		row.setCurrentDataFromSceneData(false);
		Assert.Equal(4, row.Idx);
		Assert.Equal(csStory.PageType.QUIT, row.Page);

		row.setJumpNextSmallId("3");
		row.setCurrentDataFromSceneData(false);
		Assert.Equal(3, row.Idx);
		row.setJumpNextIndex(rows.Count);
		row.setCurrentDataFromSceneData(false);
		Assert.False(row.IsHaveData);
		Assert.Equal(csStory.PageType.QUIT, row.Page);
	}

	// Choice links: a taken choice is recorded once, and the history walks to the row it linked to.
	[Fact]
	public void AChoiceTakenIsRecordedOnceAndItsLinkIsFollowedInTheHistory()
	{
		csStorySaveManager save = new csStorySaveManagerThief();
		save.addSelectInfo("100", "1002", "5");
		save.addSelectInfo("100", "1001", "4");
		Assert.Equal("100:1002", save.SelectInfo);
		Assert.Equal("5", save.getOldSelectedLink("100"));

		List<SceneData> rows = new List<SceneData> { Row(1, "1", "P", ""), Row(2, "2", "S", ""), Row(3, "4", "P", ""), Row(4, "5", "P", "") };
		rows[1].action_id = "100";
		int i = 1;
		csStory.RowData.setJumpedIndex(ref i, save, rows[1], rows);
		Assert.Equal(2, i);
	}

	// The scenario's image columns: an empty key leaves the slot as it is; the positions used are collected once, "C" by default.
	[Fact]
	public void ScenarioImageColumnsFillSlotsAndCollectPositions()
	{
		Play.Boot();
		SceneData.SpriteData[] slots = new SceneData.SpriteData[2];
		csLoadStoryManager.setSceneData(new[] { "bg_office", "" }, new[] { "", "" }, ref slots, SceneData.SpriteData.SpriteType.BG, 2);
		Assert.NotNull(slots[0]);
		Assert.Null(slots[1]);

		List<string> used = new List<string>();
		csLoadStoryManager.checkUsedPosition(new[] { "a", "b", "NONE", "" }, new[] { "", "R(1)", "L", "L" }, used);
		csLoadStoryManager.checkUsedPosition(new[] { "c" }, new[] { "R" }, used);
		Assert.Equal(new[] { "C", "R" }, used);
	}

	static SceneData Row(int idx, string smallId, string page, string link)
	{
		SceneData d = new SceneData();
		d.idx = idx;
		d.small_id = smallId;
		d.page = page;
		d.link = link;
		d.content = "row " + idx;
		return d;
	}
}
