// The figures the server gives (points, levels, items, rewards) as a player sees them follow from what the player did.
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerFigureTests
{
	const string Read = Play.Read;

	// DETECT: the case 01_01_04 (a free side story) read to its liar selection.
	const string DetectToLiars = "tap DetectStoryMapPage(Clone) OnSubStory\nwait\ntap StoryMapDetectItem004 OnItemSelect\nwait\n";
	static readonly string DetectCaseToLiars = Play.EditionStart + DetectToLiars + "tap _playMenu OnPlayStart\nwait\n"
		+ string.Concat(Enumerable.Repeat(Read, 4)) + DetectToLiars + "tap _playMenu OnPlayContinue\nwait\n";

	// DETECT: back to the investigation, the first suspect's card is read; back on the page from the liar selection the map
	// goes on with, no look is left; a magnifier bought there is counted and used, and the third card is read with the look
	// it gives.
	[Fact]
	public void DetectMagnifierBoughtOnTheReinvestigationPageGivesACardItsLook()
	{
		const string Add = "tap StoryResultDetectReinvestigation(Clone) OnBtnAdd\nwait\ntap Popup(Clone) OnYes\nwait\nframes 30\n";
		string[] screens = Play.Screens(Play.Host("DETECT", DetectCaseToLiars
			+ "tap StoryResultDetectLiars(Clone) OnReturnReinvestigation\nwait\nframes 100\ntap DetectReinvestigationItem(Clone) OnTouchItem\nwait\nscreen\n"
			+ Read + Read + DetectToLiars + "tap _playMenu OnPlayContinue\nwait\ntap StoryResultDetectLiars(Clone) OnReturnReinvestigation\nwait\nframes 100\nscreen\n"
			+ Add + "screen\ntap Popup(Clone) OnOk\nwait\n" + Add + "screen\ntap DetectReinvestigationItem(Clone)#3 OnTouchItem\nwait\nscreen"));

		Assert.Contains("\"The gardener was trimming the roses.\"", screens[0]);
		Assert.Contains("_labelRupe: \"Questions left: 0\"", screens[1]);
		Assert.Contains("_labelMyRupe: \"1\"", screens[2]);
		Assert.Contains("_labelRupe: \"Questions left: 1\"", screens[3]);
		Assert.Contains("_labelMyRupe: \"0\"", screens[3]);
		Assert.Contains("\"The driver polished the car.\"", screens[4]);
	}

	// SUMATORI: the first start's login bonus gives the points of its card, which the point shop shows with its point packs.
	[Fact]
	public void SumatoriLoginBonusGivesItsPoints()
	{
		string screen = Play.Host("SUMATORI", Play.EditionStart + "tap SumatoriStoryMapPage(Clone) OnPressedPointShop\nwait\nscreen");

		Assert.Contains("MessageLabelPoint: \"5\"", screen);
		Assert.Contains("nextLabel: \"From 8:00 tomorrow: 5 points\"", screen);
		Assert.Contains("pointCountLabel: \"6\"", screen);
		Assert.Contains("_labelCoinName: \"10 points\"", screen);
		Assert.Contains("_labelCoinName: \"50 points\"", screen);
	}

	// SUMATORI's info room: its character says the server's words.
	[Fact]
	public void SumatoriInfoRoomCharacterSpeaks()
	{
		string screen = Play.Host("SUMATORI", Play.EditionStart + "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\nframes 100\nscreen");

		Assert.Contains("_objLabelCharacterMessage: \"Welcome to the info room. / The sub stories wait here.\"", screen);
	}

	// SUMATORI: a sub story that costs points asks first, and the points paid open it (its play button turns to read); the
	// sub story read, the vote on everyone's opinions gives its reward's points, which the point shop shows (1 at the start,
	// 5 of the login bonus, 1 for the sub story, 5 of the vote).
	[Fact]
	public void SumatoriVoteGivesItsRewardsPoints()
	{
		const string ToList = "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\nframes 100\ntap SumatoriInfoRoomPage(Clone) OnPressedAnotherStory\nwait\n";
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.EditionStart + ToList
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedPlayButton\nwait\nscreen\ntap SumatoriAskWhetherUsePointPopup(Clone) OnPressedConfirmButton\nwait\nscreen\n"
			+ "tap SumatoriSucessBuyingAS(Clone) OnPressedPlayButton\nwait\n" + Read + Read + Read + ToList
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedOpinionButton\nwait\ntap SumatoriOpinionOfEveryonePopup(Clone) OnPressedConfirmButton\nwait\n"
			+ "tap opinionButtons0 OnPressedSendButton\nwait\nscreen\ntap SumatoriGetPointPopup(Clone) OnPressedCancelButton\nwait\n"
			+ "tap SumatoriOpinionOfEveryonePopup(Clone) OnPressedCancelButton\nwait\ntap SumatoriAnotherStoryListPopup(Clone) OnPressedCancelButton\nwait\n"
			+ "tap SumatoriInfoRoomPage(Clone) OnClose\nwait\ntap SumatoriStoryMapPage(Clone) OnPressedPointShop\nwait\nscreen"));

		Assert.Contains("_labelTitle: \"Sub story: The letter\"", screens[0]);
		Assert.Contains("userPointLabel: \"6\"", screens[0]);
		Assert.Contains("usePointLabel: \"1\"", screens[0]);
		Assert.Contains("[popup csSumatoriSucessBuyingAS]", screens[1]);
		Assert.Contains("playButtonSprite: sprite infoas_btn_read", screens[1]);
		Assert.Contains("messageLabel: \"You got 5 points!\"", screens[2]);
		Assert.Contains("pointCountLabel: \"10\"", screens[3]);
	}

	// The rewarded videos are counted per day: a player who watched all of them yesterday is offered one today.
	[Fact]
	public void RewardedVideosAreCountedPerDay()
	{
		GameHost host = Play.ReturningPlayer(u =>
		{
			u.Age = "30";
			u.MovieViews = GameServer.Server.MovieViewLimit;
			u.MovieDay = System.DateTime.Now.AddDays(-1).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
		});
		host.Tap("ViaCoverFlowItem0002 OnPlayCurrent");
		host.Run("wait");
		host.Tap("NoCoinWithAddFreePopup(Clone) OnPlayMovie");
		host.Run("wait");

		Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.text == "You received 1 stardust ticket(s).");
	}

	// THIEF's doubt part: the hint not owned offers its shop item at its price; bought at the first question it is the
	// player's item, so the second question has it too.
	[Fact]
	public void DoubtPartHintIsThePlayersWhileTheItemIsHeld()
	{
		string[] screens = Play.Screens(Play.Host("THIEF", StoryEndTests.ToDoubtPart + "tap DoubtPartPage(Clone) OnHint\nwait\nscreen\ntap Popup(Clone) OnYes\nwait\nframes 60\n"
			+ "drag _touchFollow _leftTrueDoor\nwait\nframes 120\ntap _doubtPartResult OnNext\nwait\nframes 120\ntap DoubtPartPage(Clone) OnHint\nwait\nscreen"));

		Assert.Contains("lbMessageOnly: \"Buy Hint for 5 coins?\"", screens[0]);
		Assert.Contains("_labelNumber: \"2/2\"", screens[1]);
		Assert.Contains("lbMessageOnly: \"You already have this hint.\"", screens[1]);
	}
}
