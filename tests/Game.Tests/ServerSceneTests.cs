// The scene the server serves, what a play of it costs and the scene that follows, as a player meets them: a scene is
// served only when the player may read it, each play is charged as its page says, and the story goes on with the right
// scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerSceneTests
{
	static GameServer.User User(GameHost host) { return host.Server.Users.Values.Single(); }

	static string Reads(int n) { return string.Concat(Enumerable.Repeat(Play.Read, n)); }

	static csStoryMapThiefViaCoverFlowItem Card(string stageId)
	{
		return Object.FindObjectsOfType<csStoryMapThiefViaCoverFlowItem>().Single(c => c.StageData.StageId == stageId);
	}

	// THIEF: a stage read, played again from the map, goes through its scenes in order: its first scene's end leads on to
	// its second.
	[Fact]
	public void AReplayGoesThroughTheStagesScenesInOrder()
	{
		GameHost host = Play.ReturningPlayer(u => { u.EndedScenes.Add("01_01_01_02_01"); u.StageStates["01_01_01"] = "read"; });
		C.GM().GameInfo.AutoPlay = false;
		host.Tap(Card("01_01_01").name + " OnPlayCurrent");
		host.Run("wait");
		StoryTests.Tap(host);
		StoryTests.Tap(host);
		host.Tap("SelectThiefNormal(Clone) OnSelect01");
		host.Run("wait");
		StoryTests.Tap(host);
		StoryTests.Tap(host);
		StoryTests.Tap(host);

		Assert.Equal("01_01_01_02_01", User(host).CurrentScene);
		Assert.Contains("\"The frame is empty.\"", host.Screen());
	}

	// A player who has read no scene to its end yet plays for the first time at the next start too: the map sends them
	// into the first story.
	[Fact]
	public void APlayerWhoHasReadNothingStartsWithTheFirstStoryAgain()
	{
		string documents = Play.NewDocuments();
		GameHost.StartServer(Path.Combine(Play.Root, "data")).Users.Clear();
		Play.ToMap(documents);
		GameHost host = Play.Boot(documents);
		host.Run("wait");

		Assert.Equal("STORY", Play.Scene);
		Assert.Equal("01_01_01_01_01", User(host).CurrentScene);
	}

	const string DetectCase = "tap DetectStoryMapPage(Clone) OnSubStory\nwait\ntap StoryMapDetectItem004 OnItemSelect\nwait\n";

	// DETECT's case 01_01_04 begun from the map (1 HP) and read up to its liar selection.
	const string DetectToLiars = Play.EditionStart + DetectCase + "tap _playMenu OnPlayStart\nwait\n" + Play.Read + Play.Read + Play.Read + Play.Read
		+ DetectCase + "tap _playMenu OnPlayContinue\nwait\n";

	// DETECT: a statement's hint tells the judgement of the suspect who made it.
	[Fact]
	public void DetectStatementsHintTellsItsSpeakersJudgement()
	{
		Assert.Contains("lbMessage: \"N\"", Play.Host("DETECT", DetectToLiars + "tap StoryResultDetectLiars(Clone) OnSelect02\nwait\ntap _speechItems2 OnHint\nwait\nscreen"));
	}

	// DETECT: the first suspect named with his first statement challenged twice: a wrong liar.
	const string Wrong = "tap StoryResultDetectLiars(Clone) OnSelect01\nwait\ntap _speechItems0 OnSelectSpeech\nwait\ntap _speechItems0 OnSelectSpeech\nwait\nframes 60\n";

	// DETECT: a wrong liar, retried from the fail page (1 ticket) and picked wrong again, plays the wrong answer's scene again
	// and shows the fail page again; the play and the retry took their HP. A player with one ticket who set tickets to be used
	// only when asked (the map's settings) has none left for the retry: the ticket popup's free charge, a share, gives one.
	[Fact]
	public void DetectRetriedWrongAnswerPlaysItsOwnSceneAndTakesItsHp()
	{
		string state = Play.NewDocuments() + ".json";
		string[] device = { "GAME_DATA_PATH=" + state + "-device", "GAME_SERVER_STATE=" + state };
		Play.Host("DETECT", Play.EditionStart, device);
		File.WriteAllText(state, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(state), "\"Hp\":\\d+", "\"Hp\":1"));
		string[] screens = Play.Screens(Play.Host("DETECT", "wait\ntap TopPage(Clone) OnTapToStart\nwait\ntap DetectStoryMapPage(Clone) OnEtc\nwait\n"
			+ "tap ticketToggles1\ntap OptionSetting(Clone) OnClose\nwait\n" + DetectCase + "tap _playMenu OnPlayStart\nwait\ntap Popup(Clone) OnYes\nwait\n"
			+ Reads(4) + DetectCase + "tap _playMenu OnPlayContinue\nwait\n" + Wrong + Reads(3) + "screen\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nscreen\n"
			+ "tap HpChargePopupBase(Clone) OnShare\nwait\ntap SharePopup(Clone) OnTwitter\nwait\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nscreen\n"
			+ Wrong + Reads(3) + "screen\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nscreen", device));

		Assert.Contains("_labelMessageSub: \"Try again for 1 ticket(s)\"", screens[0]);
		Assert.Contains("[popup csHpChargePopupBase]", screens[1]);
		Assert.Contains("[page csStoryResultDetectLiars]", screens[2]);
		Assert.Contains("[page csStoryResultDetectFail]", screens[3]);
		// The retry took the shared ticket: another retry asks for one again.
		Assert.Contains("[popup csHpChargePopupBase]", screens[4]);
	}

	// DETECT: back at the investigation from the liar page and left, the map's way back asks a ticket and takes it; a
	// suspect looked into again, the map goes on with the liar selection. A wrong liar then: the fail page's reinvestigation
	// takes its ticket too, and its look leads back to the liar selection as well.
	[Fact]
	public void DetectReinvestigationTakesItsTicketAndLeadsBackToTheLiars()
	{
		const string Look = "tap DetectReinvestigationItem(Clone) OnTouchItem\nwait\n";
		string state = Play.NewDocuments() + ".json";
		string output = Play.Host("DETECT", DetectToLiars + "tap StoryResultDetectLiars(Clone) OnReturnReinvestigation\nwait\n"
			+ "tap StoryResultDetectReinvestigation(Clone) OnClose\nwait\n" + DetectCase + "tap _playMenu OnPlayContinue\nwait\nscreen\n"
			+ "tap Popup(Clone) OnYes\nwait\n" + Look + Reads(4) + DetectCase + "tap _playMenu OnPlayContinue\nwait\nscreen\n"
			+ Wrong + Reads(3) + "screen\ntap StoryResultDetectFail(Clone) OnRetry\nwait\nframes 100\n" + Look + "screen\n" + Reads(4) + DetectCase
			+ "tap _playMenu OnPlayContinue\nwait\nscreen", "GAME_SERVER_STATE=" + state);
		string[] screens = Play.Screens(output);

		Assert.Contains("lbMessage: \"Reinvestigate for 1 ticket(s)?\"", screens[0]);
		Assert.Contains("[page csStoryResultDetectLiars]", screens[1]);
		Assert.Contains("_labelMessageSub: \"Reinvestigate for 1 ticket(s)\"", screens[2]);
		Assert.Contains("\"The gardener was trimming the roses.\"", screens[3]);
		Assert.Contains("[page csStoryResultDetectLiars]", screens[4]);
		Assert.DoesNotContain("code 400", output);
		Assert.Contains("\"Hp\":2", File.ReadAllText(state));
	}

	const string Detect2File = "tap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\ntap StoryMapDetectItem0{0} OnItemSelect\nwait\n"
		+ "tap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\ntap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\n"
		+ "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\n";

	// DETECT2: file 2 bought with a ticket, its first two chapters read: its true ending, not bought, is not read on; the
	// file's page is back and goes on with the liar selection.
	[Fact]
	public void Detect2UnboughtEndingIsNotReadOn()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", Play.EditionStart + string.Format(Detect2File, 12) + Reads(6) + "screen\n"
			+ "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\nscreen\n"));

		Assert.Contains("[page csStoryMapDetectMapDetailPage]", screens[0]);
		Assert.DoesNotContain("The conductor opened the door", screens[0]);
		Assert.Contains("LiarId=22_01_01", screens[1]);
	}

	// SUMATORI: file 3 asks coins to read on (100 -> 97); played, they are taken, and the coin list shows what is left;
	// the map comes back on it, and played again from its first row, its chapter's coins are taken again. With too few
	// coins left the replay tells what the file still needs, and the first file played then is headed by its own titles.
	[Fact]
	public void SumatoriReadOnTakesTheFilesCoins()
	{
		const string Replay = "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap SumatoriReplayOrContinuePopup(Clone) OnPressedReplayButton\nwait\ntap Popup(Clone) OnYes\nwait\n";
		const string ToCoins = "frames 60\ntap StoryResultSumatoriStoryResult(Clone) OnPressedNextButton\nwait\nframes 60\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedTicketShop\nwait\nscreen\ntap CoinListPopup(Clone) OnClose\nwait\n";
		const string Notices = "tap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n";
		string state = Play.NewDocuments() + ".json";
		string[] device = { "GAME_DATA_PATH=" + state + "-device", "GAME_SERVER_STATE=" + state };
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.EditionStart + "tap SumatoriMapFileCell#5 OnItemSelect\nwait\nframes 60\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap Popup(Clone) OnYes\nwait\nscreen\n"
			+ "tap SumatoriAskWhetherUseCoinPopup(Clone) OnPressedConfirmButton\nwait\nscreen\n" + Reads(2) + ToCoins + Notices
			+ Replay + Reads(2) + ToCoins, device));
		File.WriteAllText(state, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(state), "\"FreeCoin\":\\d+", "\"FreeCoin\":1"));
		string[] second = Play.Screens(Play.Host("SUMATORI", "wait\ntap TopPage(Clone) OnTapToStart\nwait\ntap Popup(Clone) OnOk\nwait\n" + Replay + "screen\n"
			+ "tap SumatoriYouHaveNoTicket(Clone) OnPressedCancelButton\nwait\ntap SumatoriMapFileCell OnItemSelect\nwait\nframes 60\n"
			+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap Popup(Clone) OnYes\nwait\nscreen", device));

		Assert.Contains("CountLabel: \"[b][088A4B]100[-]->97[/b]\"", screens[0]);
		Assert.StartsWith("STORY\n", screens[1]);
		Assert.Contains("ticketCountLabel: \"97\"", screens[2]);
		Assert.Contains("ticketCountLabel: \"94\"", screens[3]);
		Assert.Contains("labelNeededTicketToClear: \"3 more coins are needed to finish this file.\"", second[0]);
		Assert.Contains("_labelStageSubTitle: \"The request\"", second[1]);
	}
}
