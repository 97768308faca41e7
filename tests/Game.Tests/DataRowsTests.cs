using UnityEngine;
using Xunit;

// The master rows and scenarios the jobs read (data/), reached as a person reaches them: each edition's start, then
// the page or the story that reads them.
public class DataRowsTests
{
	const string ToMap = Play.EditionStart;

	[Fact]
	public void MoneysFirstStoryLoadsAndPlays()
	{
		string[] screens = Play.Screens(Play.Host("MONEY", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\n"
			+ "tap StoryMapMoneySeasonItem(Clone) OnItemSelect\nwait\ntap RecommandCoinPopup(Clone) OnCancel\nwait\n"
			+ "tap StoryMapMoneyStageItem(Clone) OnItemSelect\nwait\ntap MoneyStoryMapSelectStartPointPopup(Clone) OnMoveStartPoint\nwait\n"
			+ "tap ReadyStoryPage(Clone) OnMoveStory\nwait\nframes 30\ntap MainRoot\nwait\nframes 30\nscreen"));

		Assert.StartsWith("STORY", screens[0]);
		Assert.Contains("_labelSceneSubTitle: \"The interest\"", screens[0]);
		Assert.Contains("\"The interest grows every day.\"", screens[0]);
		Assert.DoesNotContain("StorySkipBtn", screens[0]);
	}

	// The file bought with the first free ticket, its liar selection failed and the other ending read: the true ending opens
	// through the tutorial that explains it, and the open page turns to its watch button at once.
	[Fact]
	public void Detect2FreeTicketFilesEndingOpensAfterItsTutorial()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", ToMap
			+ "tap StoryMapDetectItem011 OnItemSelect\nwait\ntap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\n"
			+ "tap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\ntap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\n"
			+ Play.Read + Play.Read + Play.Read + Play.Read + Play.Read + "frames 30\ntap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnSelectCharacter1\nwait\ntap StoryResultDetectLiars(Clone) OnSelectSpeech1\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnDicision\nframes 60\n" + Play.Read + Play.Read + Play.Read + Play.Read
			+ "tap StoryResultDetectFail(Clone) OnCancel\nwait\ntap StoryMapDetectItem011 OnItemSelect\nwait\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedBuyTrueEndingButton\nwait\nframes 30\nscreen\n"
			+ "tap Tutorial(Clone) OnUpdateToStory\nwait\nframes 30\nscreen"));

		Assert.Contains("\"Your free ticket opened this file: its ending opens free as well.\"", screens[0]);
		Assert.StartsWith("STORY_MAP", screens[1]);
		Assert.DoesNotContain("Tutorial(Clone)", screens[1]);
		Assert.Contains("DetectStoryMapDetailPage(Clone)", screens[1]);
		Assert.Contains("[button OnPressedWatchTrueEndingButton]", screens[1]);
		Assert.DoesNotContain("OnPressedBuyTrueEndingButton", screens[1]);
	}

	// The prologue's detail page lays out a card for each of its chapters; its first chapter plays.
	[Fact]
	public void Detect2PrologueOpensAndPlays()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", ToMap
			+ "tap StoryMapDetectItem010 OnItemSelect\nwait\nscreen\ntap DetectStoryMapDetailPage(Clone) OnPressedBeginButton\nwait\nframes 30\nscreen"));

		Assert.Contains("DetectStoryMapDetailPage(Clone)", screens[0]);
		Assert.DoesNotContain("_watch", screens[0]);
		Assert.StartsWith("STORY", screens[1]);
		Assert.Contains("\"A ring went missing.\"", screens[1]);
	}

	[Fact]
	public void SumatoriLoginBonusComesAtTheFirstStart()
	{
		string output = Play.Host("SUMATORI", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\nscreen");

		Assert.Contains("[popup csSumatoriLoginBonusPopup]", output);
	}

	[Fact]
	public void DetectCategoryPopupListsItsEntries()
	{
		string output = Play.Host("DETECT", ToMap + "tap DetectStoryMapPage(Clone) OnCategory\nwait\nscreen\ntap Category 2\ntap Category 3");

		Assert.Contains("[popup csCategoryPopup]", output);
		Assert.Contains("Category 1: [listener OnSelectCategory]", output);
		Assert.DoesNotContain("named Category 2", output);
		Assert.Contains("no active object or GUI button named Category 3", output);
	}

	// The debug top page's sample asks for its test stage, which is read to its end and left for the map.
	[Fact]
	public void DebugSampleStoryLoadsAndPlays()
	{
		string[] screens = Play.Screens(Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap SAMPLE A\nwait\nframes 30\nscreen\n"
			+ Play.Read + Play.Read + "frames 60\nscreen", "GAME_DEBUG=1"));

		Assert.Contains("\"The end of SAMPLE A.\"", screens[0]);
		Assert.StartsWith("STORY_MAP", screens[1]);
	}

	[Fact]
	public void ThiefShopsBeginnerListOffersItsSet()
	{
		GameHost host = Play.ReturningPlayer(u => u.Age = "30");
		host.Tap("_viaCoverFlowController OnMoveShop");
		host.Run("wait");
		host.Tap("ShopThiefMainPage(Clone) OnBeginner");
		host.Run("wait");
		host.Tap("_items0 OnTouchItem");
		host.Run("wait");

		// The slot holds the set: a tap opens its purchase.
		Assert.Contains("[popup csPerfectItemInfoPopup]", host.Screen());
	}
}
