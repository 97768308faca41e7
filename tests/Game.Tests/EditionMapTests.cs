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
			+ "tap Detect2StoryMapPage(Clone) OnPressedPagePrev\nwait\ntap Detect2StoryMapPage(Clone) OnPressedPagePrev\nwait\n"
			+ "tap Detect2StoryMapPage(Clone) OnPressedPagePrev\nwait\nscreen\n"
			+ "tap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\nscreen\n"
			+ "drag StoryMapDetectItem012 StoryMapDetectItem011\nwait\ntap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\nscreen\n"
			+ "tap StoryMapDetectItem013 OnItemSelect\nwait\nscreen\n"
			+ "tap StoryMapDetectItem011 OnItemSelect\nwait\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\nscreen\n"
			+ "tap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nframes 3\nscreen"));

		// The map opens on the last file: Prev steps back to the first, where only Next shows; Next steps on and shows Prev.
		Assert.Contains("_buttonNext: [button OnPressedPageNext]", screens[0]);
		Assert.DoesNotContain("_buttonPrev", screens[0]);
		Assert.Contains("_buttonPrev: [button OnPressedPagePrev]", screens[1]);
		// A swipe on to the third file centres it: Next steps from there to the last, where only Prev shows.
		Assert.Contains("_buttonPrev: [button OnPressedPagePrev]", screens[2]);
		Assert.DoesNotContain("_buttonNext", screens[2]);
		// The coming-soon file does not open.
		Assert.DoesNotContain("DetectStoryMapDetailPage", screens[3]);
		Assert.Contains("[popup csStoryBuyFilePopup]", screens[4]);
		Assert.Contains("TicketCountLabel: \"100\"", screens[4]);
		Assert.StartsWith("LOAD_STORY", screens[5]);
		Assert.Contains("SceMasterId=21_01_01 IsHead=False", screens[5]);
	}

	// DETECT2: the map's notice button opens the server's notice page.
	[Fact]
	public void Detect2NoticeButtonOpensTheNotices()
	{
		string screen = Play.Host("DETECT2", ToMap + "tap Detect2StoryMapPage(Clone) OnPressedNoticeButton\nwait\nscreen");

		Assert.Contains("[popup csWebviewPopup]", screen);
		Assert.Contains("Maintenance finished The maintenance of April 10 has finished.", screen);
	}

	[Fact]
	public void SumatoriInfoRoomLockedFileAndThePlayedFile()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", ToMap
			+ "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\n"
			+ "tap SumatoriInfoRoomPage(Clone) OnPressedAnotherStory\nwait\nscreen\n"
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedCancelButton\nwait\n"
			+ "tap SumatoriInfoRoomPage(Clone) OnClose\nwait\n"
			+ "drag SumatoriMapFileCell#2 SumatoriMapFileCell\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedThumbnail\nwait\nscreen\n"
			+ "tap Popup(Clone) OnOk\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPagePrev\nwait\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n"
			+ "tap Popup(Clone) OnYes\nframes 3\nscreen"));

		// The sub story opened with points is offered; the one sold for money waits until bought.
		Assert.Contains("_labelTitle: \"Sub story: The letter\"", screens[0]);
		Assert.DoesNotContain("Sub story: The witness", screens[0]);
		// A swipe on to the second file centres it, and it stays shut until the first is solved: play does nothing, the cover
		// says why; Prev steps back from it to the first, which plays.
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.Contains("_buttonPrev: [button OnPressedPagePrev]", screens[1]);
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
