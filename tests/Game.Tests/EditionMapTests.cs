using System;
using System.Linq;
using Xunit;

// The maps of the DETECT2, SUMATORI and DETECT editions, played through the host as a person plays them:
// from the first start (terms, tap to start, the three notices) to a chapter picked, or the game's own refusal.
public class EditionMapJobTests
{
	const string ToMap = Play.EditionStart;


	[Fact]
	public void Detect2FileBoughtWithATicketGoesOnFromItsDetailPage()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", ToMap
			+ "tap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\n"
			+ "tap StoryMapDetectItem013 OnItemSelect\nwait\nscreen\n"
			+ "tap StoryMapDetectItem011 OnItemSelect\nwait\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\nscreen\n"
			+ "tap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nframes 3\nscreen"));

		// The coming-soon file does not open.
		Assert.DoesNotContain("DetectStoryMapDetailPage", screens[0]);
		Assert.Contains("[popup csStoryBuyFilePopup]", screens[1]);
		Assert.Contains("TicketCountLabel: \"100\"", screens[1]);
		Assert.StartsWith("LOAD_STORY", screens[2]);
		Assert.Contains("SceMasterId=21_01_01 IsHead=False", screens[2]);
	}

	[Fact]
	public void SumatoriInfoRoomLockedFileAndThePlayedFile()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", ToMap
			+ "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\n"
			+ "tap SumatoriInfoRoomPage(Clone) OnPressedAnotherStory\nwait\nscreen\n"
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedCancelButton\nwait\n"
			+ "tap SumatoriInfoRoomPage(Clone) OnClose\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPageNext\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedThumbnail\nwait\nscreen\n"
			+ "tap Popup(Clone) OnOk\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPagePrev\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap Popup(Clone) OnYes\nframes 3\nscreen"));

		Assert.Contains("_labelTitle: \"Sub story: The witness\"", screens[0]);
		// The second file stays shut until the first is solved: play does nothing, the cover says why.
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.Contains("Solve file #11 first to open this file.", screens[1]);
		Assert.StartsWith("LOAD_STORY", screens[2]);
		Assert.Contains("SceMasterId=11_01_01 ", screens[2]);
	}

	[Fact]
	public void DetectTabsProfilePurchaseRefusedAndTheStageStarted()
	{
		string[] screens = Play.Screens(Play.Host("DETECT", ToMap
			+ "tap DetectStoryMapPage(Clone) OnProfile\nwait\nscreen\n"
			+ "tap StoryMapDetectProfile(Clone) OnClose\nwait\n"
			+ "tap DetectStoryMapPage(Clone) OnSubStory\nwait\n"
			+ "tap StoryMapDetectItem004 OnItemSelect\nwait\n"
			+ "tap _playMenu OnPurchase\nwait\nscreen\n"
			+ "tap Popup(Clone) OnOk\nwait\n"
			+ "tap DetectStoryMapPage(Clone) OnMainStory\nwait\n"
			+ "tap StoryMapDetectItem001 OnItemSelect\nwait\n"
			+ "tap _playMenu OnPlayStart\nframes 3\nscreen"));

		// The second detective opens with the first stage.
		Assert.Contains("_labelCount: \"1/2\"", screens[0]);
		// Billing answers unpaid: the purchase is refused with the game's popup, and the map stays.
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.Contains("lbMessageOnly: \"The purchase was cancelled.\"", screens[1]);
		Assert.StartsWith("LOAD_STORY", screens[2]);
		Assert.Contains("SceMasterId=01_01_01 IsHead=True", screens[2]);
		Assert.Contains("IsUsedHPTicket=True UsedHp=1", screens[2]);
	}

	[Fact]
	public void MoneyStageOfTheOneScreenMapGoesThroughTheReadyPage()
	{
		string[] screens = Play.Screens(Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\n"
			+ "tap StoryMapMoneySeasonItem(Clone) OnItemSelect\nwait\nscreen\n"
			+ "tap RecommandCoinPopup(Clone) OnCancel\nwait\n"
			+ "tap StoryMapMoneyStageItem(Clone) OnItemSelect\nwait\n"
			+ "tap MoneyStoryMapSelectStartPointPopup(Clone) OnMoveStartPoint\nwait\nscreen\n"
			+ "tap ReadyStoryPage(Clone) OnMoveStory\nframes 1\nscreen"));

		// Both stages of the first season and the second season, still locked: picking it offers its set.
		Assert.Contains("_labelTitle: \"Stage 2\"", screens[0]);
		Assert.Contains("_spriteTitle: sprite txt_maptitle32_gray", screens[0]);
		Assert.Contains("[popup csRecommandCoinMoneyPopup]", screens[0]);
		Assert.Contains("_labelBtnBig: \"Season 2 set\"", screens[0]);
		Assert.StartsWith("READY_STORY", screens[1]);
		Assert.StartsWith("LOAD_STORY", screens[2]);
		Assert.Contains("SceMasterId=31_01_01_01_01 ", screens[2]);
		Assert.Contains("IsUsedHPTicket=True UsedHp=1", screens[2]);
	}
}

// What the maps read from the master tables and the server's file list: page groups, lock and purchase states.
public class EditionMapRulesTests
{
	static DetectStageData Stage(string id, string pageGroup, string coinId = "-1")
	{
		return new DetectStageData(id, "t", "s", "01", "01", "c", "l", "", "", 1, 1, 2, 1, 1, pageGroup, "D", coinId);
	}

	[Fact]
	public void DetectPageGroupsComeFromOneLetterAndAnUnknownLetterIsInvalid()
	{
		Assert.Equal(DetectPageGroupKind.Main, Stage("01_01_01", "M").PageGroup);
		Assert.Equal(DetectPageGroupKind.Sub, Stage("01_01_01", "S").PageGroup);
		Assert.Equal(DetectPageGroupKind.Tutorial, Stage("01_01_01", "T").PageGroup);
		Assert.Equal(DetectPageGroupKind.Prologue, Stage("00_01_02", "P").PageGroup);
		Assert.Equal(DetectPageGroupKind.CommingSoon, Stage("23_01_01", "C").PageGroup);
		// DETECT2's files: neither main nor sub, listed with the prologue and the coming-soon files.
		Assert.Equal(DetectPageGroupKind.Invalid, Stage("21_01_01", "F").PageGroup);
	}

	[Fact]
	public void SumatoriPageGroupsAreNumberedFromTheMainGroup()
	{
		SumatoriFileData file = new SumatoriFileData { StrIsLock = "0", StrIsPublic = "1" };

		file.StrPageGroup = "0";
		Assert.Equal(SumatoriPageGroupKind.Main, file.PageGroup);
		file.StrPageGroup = "1";
		Assert.Equal(SumatoriPageGroupKind.Sub, file.PageGroup);
		file.StrPageGroup = "2";
		Assert.Equal(SumatoriPageGroupKind.AsNormal, file.PageGroup);
		file.StrPageGroup = "Sub";
		Assert.Equal(SumatoriPageGroupKind.AsNormal, file.PageGroup);
		file.StrPageGroup = "x";
		Assert.Equal(SumatoriPageGroupKind.None, file.PageGroup);

		Assert.False(file.IsLock);
		Assert.True(file.IsPublic);
		file.StrIsLock = "Y";
		Assert.False(file.IsLock);
		file.StrIsLock = "1";
		Assert.True(file.IsLock);
	}

	[Fact]
	public void FileStatusAndPurchaseStateFromTheFileList()
	{
		DetectFileData file = new DetectFileData { Status = "U", CoinId = "101", SaleCoinId = "" };
		Assert.Equal(DetectFileStatus.Unread, file.Filestatus());
		Assert.True(file.isHaveCoinId());
		Assert.False(file.isHaveSaleCoinId());

		// Bought (or free): the coin id reads "-1".
		file.CoinId = "-1";
		Assert.False(file.isHaveCoinId());
		file.Status = "R";
		Assert.Equal(DetectFileStatus.Reading, file.Filestatus());
		file.Status = "Z";
		Assert.Equal(DetectFileStatus.Done, file.Filestatus());
		file.Status = "C";
		Assert.Equal(DetectFileStatus.CommingSoon, file.Filestatus());
	}

	[Fact]
	public void ChapterTypesAreReadFromTheirJapaneseNamesAndEndingCodes()
	{
		StoryInfoDetect info = new StoryInfoDetect();

		Assert.Equal(DetectScenarioType.Request, info.GetScenarioType("依頼"));
		Assert.Equal(DetectScenarioType.Investigate, info.GetScenarioType("調査"));
		Assert.Equal(DetectScenarioType.Ending, info.GetScenarioType("GG"));
		Assert.Equal(DetectScenarioType.AnotherEnding, info.GetScenarioType("BB"));
		Assert.Equal(DetectScenarioType.AnotherStory, info.GetScenarioType("AS"));
		Assert.Equal(DetectScenarioType.Request, info.GetScenarioType("?"));
		Assert.Equal(DetectScenarioType.Request, info.GetScenarioType(""));
	}

	[Fact]
	public void MoneyScenesStayLockedUntilTheServerListsThem()
	{
		// As the master table gives a scene: view "Z", locked.
		MoneySceneData scene = new MoneySceneData("31_01_01_01_01", "", "", "t", "s", "Y", "N", "N", "None", "N", "", "", 1, "Z", "", 0);
		Assert.True(scene.IsLock);

		scene.SetUserData("31_01_01_02_01", "", "", 0, "N", 2);
		Assert.False(scene.IsLock);
		Assert.Equal(ClearStatus.NoPlay, scene.Status);
		Assert.Equal(2, scene.NeedHp);
		scene.SetUserData("", "", "", 0, "Y", 1);
		Assert.Equal(ClearStatus.Clear, scene.Status);
		scene.SetUserData("", "", "", 0, "", 1);
		Assert.Equal(ClearStatus.None, scene.Status);
	}
}
