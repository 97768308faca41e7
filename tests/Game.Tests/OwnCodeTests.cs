// The game's own code under its menus, bookmarks, story unlocks, result pages and popups, played as a person plays them.
using System.Linq;
using Xunit;

public class OwnCodeTests
{
	static GameServer.User User(GameHost host) { return host.Server.Users.Values.Single(); }

	// THIEF: with the story's menu open (its options over it) auto play waits; the options closed, it reads on to the choice.
	[Fact]
	public void TheStoryWaitsWhileItsMenuIsOpen()
	{
		GameHost host = StoryTests.ToStory("01_01_01", autoPlay: true);
		host.Tap("_optionMoneyMenu OnOpenClose");
		host.Tap("_optionMoneyMenu OnSetting");
		host.Run("frames 300");
		Assert.DoesNotContain("Where do we start?", host.Screen());

		host.Tap("MutableOptionPopup(Clone) OnClose");
		host.Run("frames 300");
		Assert.Contains("\"Where do we start?\"", host.Screen());
	}

	// The header's bookmark button opens the bookmark menu; a bookmark chosen there is set at the server on the row read.
	[Fact]
	public void ABookmarkIsSetFromTheStorysMenu()
	{
		GameHost host = StoryTests.ToStory("01_01_01");
		StoryTests.Tap(host);
		host.Tap("MainRoot OnSiori");
		host.Run("wait");
		host.Tap("Silver");
		host.Run("wait");

		Assert.Equal("2", User(host).Sioris["01_01_01_01_01"]["siori_idx"]);
	}

	// SUMATORI: the first file's message that t_unlock_as_master names opens the sub story "The letter" at the server, so
	// the info room offers it to read without its points, and the map plays it without asking for its coins.
	[Fact]
	public void AStorysMessageOpensAnAnotherStory()
	{
		string output = Play.Host("SUMATORI", Play.EditionStart + "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap Popup(Clone) OnYes\nwait\n" + Play.Read + Play.Read + "tap SelectMoneyNormal(Clone) OnSelect01\nwait\n" + Play.Read + Play.Read
			+ "frames 30\ntap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\ntap SumatoriInfoRoomPage(Clone) OnPressedAnotherStory\nwait\nscreen\n"
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedCancelButton\nwait\ntap SumatoriInfoRoomPage(Clone) OnClose\nwait\n"
			+ "tap SumatoriMapFileCell#3 OnItemSelect\nwait\nframes 60\ntap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\nscreen\n");
		string[] screens = Play.Screens(output);

		Assert.Contains("_labelTitle: \"Sub story: The letter\"", screens[0]);
		Assert.Contains("playButtonSprite: sprite infoas_btn_read", screens[0]);
		Assert.StartsWith("STORY\n", screens[1]);
		Assert.Contains("\"A letter with no stamp.\"", screens[1]);
		Assert.DoesNotContain("SumatoriAskWhetherUseCoinPopup", output);
	}

	// DETECT2: file 21_01_01 bought and read to its liar selection, then back to the reinvestigation: the reply's three suspects
	// are cards, and the one picked leads to its own chapter; that suspect looked into, then the wrong liar named: the fail
	// page offers the reinvestigation again, and its retry leads there, where another suspect's card plays its chapter and
	// the file goes on with the liar selection; back at the reinvestigation, the third card plays its own, each look taking
	// the HP its card costs.
	[Fact]
	public void TheFailPageLeadsBackToTheReinvestigation()
	{
		string read4 = string.Concat(Enumerable.Repeat(Play.Read, 4));
		string state = Play.NewDocuments() + ".json";
		string output = Play.Host("DETECT2", ResultJobTests.Detect2ToLiars + "tap StoryResultDetectLiars(Clone) OnPrev\nwait\nscreen\n"
			+ "tap _3members1 OnTouchItem\nwait\nscreen\n" + read4 + "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnSelectCharacter1\nwait\ntap StoryResultDetectLiars(Clone) OnSelectSpeech1\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnDicision\nframes 60\n" + read4 + "screen\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nscreen\n"
			+ "tap _3members2 OnTouchItem\nwait\nscreen\n" + read4 + Play.Read + "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\nscreen\n"
			+ "tap StoryResultDetectLiars(Clone) OnPrev\nwait\ntap _3members0 OnTouchItem\nwait\nscreen\n", "GAME_SERVER_STATE=" + state);
		string[] screens = Play.Screens(output);

		Assert.Contains("[page csStoryResultDetect2Reinvestigation]", screens[2]);
		Assert.Contains("_3members2: [csStoryResultDetect2ReinvestigationItem]", screens[2]);
		Assert.DoesNotContain("_4members0", screens[2]);
		Assert.StartsWith("STORY\n", screens[3]);
		Assert.Contains("\"The cook wiped the knife again.\"", screens[3]);
		Assert.Contains("_labelMessage: \"That was not the culprit. Investigate again and find the truth.\"", screens[4]);
		Assert.Contains("[page csStoryResultDetect2Reinvestigation]", screens[5]);
		Assert.Contains("\"The driver polished the car.\"", screens[6]);
		Assert.Contains("[page csStoryResultDetect2Liars]", screens[7]);
		Assert.Contains("\"The gardener was trimming the roses.\"", screens[8]);
		Assert.DoesNotContain("code 400", output);
		Assert.Contains("\"Hp\":2", System.IO.File.ReadAllText(state));
	}

	// THIEF: with no stardust ticket left but the one the day's login draw gives, the gacha's single draw is open; that draw
	// spends it, and the button closes.
	[Fact]
	public void TheGachaButtonsFollowTheTicketsTheDrawsLeave()
	{
		GameHost host = Play.ReturningPlayer(u => { u.Age = "30"; u.Ticket = 0; });
		host.Tap("_viaCoverFlowController OnMoveGacha");
		host.Run("wait");
		Assert.Contains("_buttonSingle: [button OnPlayStardustSingle]", host.Screen());

		EconomyTests.DrawStardust(host, "OnPlayStardustSingle");
		Assert.Contains("_buttonSingle: [button disabled OnPlayStardustSingle]", host.Screen());
	}

	// THIEF's shop: the perfect list shows its pack in the first slot and hides the slots left empty.
	[Fact]
	public void ThePerfectListShowsItsPacks()
	{
		GameHost host = Play.ReturningPlayer(u => u.Age = "30");
		EconomyTests.ToShop(host);
		host.Tap("ShopThiefMainPage(Clone) OnPerfect");
		host.Run("wait");

		string screen = host.Screen();
		Assert.Contains("_labelCoinName: \"Story set\"", screen);
		Assert.DoesNotContain("_items1", screen);
	}

	// SUMATORI: the back key closes the map's menu and leaves the map's own question to quit unasked. The menu's shop shows
	// the coin list over the map, and its close goes back to the map.
	[Fact]
	public void TheBackKeyClosesTheSumatoriMapMenu()
	{
		const string Menu = "tap SumatoriStoryMapPage(Clone) OnPressedMenuOpenButton\nwait\n";
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.EditionStart + Menu + "screen\nkey escape\nwait\nscreen\n"
			+ Menu + "tap SumatoriStoryMapMenuPopup(Clone) OnShop\nwait\nscreen\ntap SumatoriShopPage(Clone) OnClose\nwait\nscreen\n"));

		Assert.Contains("[popup csSumatoriStoryMapMenuPopup]", screens[0]);
		Assert.DoesNotContain("[popup csSumatoriStoryMapMenuPopup]", screens[1]);
		Assert.DoesNotContain("Quit the game?", screens[1]);
		Assert.Contains("CoinListPopup(Clone): [popup csCoinListPopup]", screens[2]);
		Assert.Contains("_labelCoinName: \"10 coins\"", screens[2]);
		Assert.StartsWith("STORY_MAP", screens[3]);
		Assert.DoesNotContain("SumatoriShopPage", screens[3]);
	}

	// THIEF: a side story read to its end and played again from the map's side story list starts at its beginning, under
	// its title.
	[Fact]
	public void ASideStoryReadAgainStartsAtItsBeginning()
	{
		GameHost host = Play.ReturningPlayer();
		C.GM().GameInfo.AutoPlay = false;
		for (int play = 0; play < 2; play++)
		{
			host.Tap("_viaCoverFlowController OnMoveSideStoryList");
			host.Run("frames 120");
			host.Tap("AnotherStoryListPage(Clone) OnPlay");
			host.Run("wait");
			host.Run("frames 30");
			string screen = host.Screen();
			Assert.Contains("\"A quiet day at the cafe.\"", screen);
			Assert.Contains("_labelStageSubTitle: \"Side story 1\"", screen);
			StoryTests.Tap(host);
			StoryTests.Tap(host);
		}
	}
}
