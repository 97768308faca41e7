using System;
using System.Linq;
using Xunit;

// The result jobs of the DETECT2 and SUMATORI editions, played through the host as a person plays them: a case file
// read to the chapter that ends in a selection, back on the map the file goes on with it, and the answer given.
public class ResultJobTests
{
	const string Start = Play.EditionStart;

	const string Read = Play.Read;

	// DETECT2: file 21_01_01 bought with a ticket, its two chapters read; the search chapter ends in the liar selection,
	// which the file's detail page goes on with.
	internal const string Detect2ToLiars = Start + "tap Detect2StoryMapPage(Clone) OnPressedPageNext\nwait\n"
		+ "tap StoryMapDetectItem011 OnItemSelect\nwait\ntap DetectStoryMapDetailPage(Clone) OnPressedBuyFileButton\nwait\n"
		+ "tap BuyFilePopup(Clone) OnPressedConfirmButton\nwait\ntap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\n"
		+ Read + Read + Read + Read + Read + "frames 30\nscreen\n"
		+ "tap DetectStoryMapDetailPage(Clone) OnPressedContinueButton\nwait\nscreen\n";

	// SUMATORI: file 11_01_01 played from the map, its first chapter read; the map's play goes on with the liar selection.
	const string SumatoriToLiars = Play.SumatoriToLiars + "screen\n";

	[Fact]
	public void Detect2DecidingWithNothingChosenIsRefusedAndAWrongLiarGoesOnWithTheOtherEnding()
	{
		string[] screens = Play.Screens(Play.Host("DETECT2", Detect2ToLiars
			+ "tap StoryResultDetectLiars(Clone) OnDicision\nwait\nscreen\n"
			+ "tap StoryResultDetectLiars(Clone) OnSelectCharacter1\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnSelectSpeech1\nwait\n"
			+ "tap StoryResultDetectLiars(Clone) OnDicision\nframes 60\nscreen"));

		// Nothing chosen: the page stays; the choice made afterwards is the one sent.
		Assert.StartsWith("STORY_RESULT", screens[2]);
		Assert.Contains("[page csStoryResultDetect2Liars]", screens[2]);
		Assert.StartsWith("STORY", screens[3]);
		Assert.Contains("\"The liar walked away.\"", screens[3]);
	}

	[Fact]
	public void SumatoriRightLiarGoesOnWithTheAnswerAndThenTheQuizWhichCanBeSkipped()
	{
		string output = Play.Host("SUMATORI", SumatoriToLiars
			+ "tap StoryResultSumatoriLiars(Clone) OnSelectCharacter2\nwait\n"
			+ "tap StoryResultSumatoriLiarsOutroGood(Clone) OnButtonNext\nwait\nscreen\n"
			+ Read + Read + Read + Play.SumatoriResultNext
			+ "tap StoryResultSumatoriQuiz(Clone) OnSkip\nwait\nscreen\ntap Popup(Clone) OnYes\nwait\nscreen");
		string[] screens = Play.Screens(output);

		Assert.StartsWith("STORY_RESULT", screens[0]);
		Assert.Contains("[page csSumatoriStoryResultLiars]", screens[0]);
		// The right liar: the good outro, and on to the answer chapter.
		Assert.DoesNotContain("no active object or GUI button named StoryResultSumatoriLiarsOutroGood", output);
		Assert.StartsWith("STORY", screens[1]);
		// The answer read, the file goes on with the quiz: its ranks' rewards, and the skip asked first.
		Assert.StartsWith("STORY_RESULT", screens[2]);
		Assert.Contains("[page csSumatoriStoryResultQuiz]", screens[2]);
		Assert.Contains("_labelPoints: \"10\"", screens[2]);
		Assert.Contains("_labelIntroduct: \"Two questions on the case. Answer before the time runs out.\"", screens[2]);
		Assert.Contains("lbMessageOnly: \"Skip the quiz?\"", screens[2]);
		Assert.StartsWith("STORY_MAP", screens[3]);
		Assert.Contains("JumpSceneId=11_01_01", screens[3]);
	}

	// SUMATORI: a wrong liar gets the bad outro and the wrong guess; the file played again from the start, its first chapter
	// leads to the liar selection again, not on into the answer.
	[Fact]
	public void SumatoriWrongLiarGetsTheBadOutroAndGoesOnWithTheWrongGuess()
	{
		const string PlayFile = "frames 30\ntap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n";
		string output = Play.Host("SUMATORI", SumatoriToLiars
			+ "tap StoryResultSumatoriLiars(Clone) OnSelectCharacter1\nwait\n"
			+ "tap StoryResultSumatoriLiarsOutroBad(Clone) OnButtonNext\nwait\nscreen\n" + Read + Read
			+ PlayFile + "tap SumatoriReplayOrContinuePopup(Clone) OnPressedReplayButton\nwait\ntap Popup(Clone) OnYes\nwait\n"
			+ Read + Read + "tap SelectMoneyNormal(Clone) OnSelect01\nwait\n" + Read + Read + Read + "screen\n"
			+ PlayFile + "tap SumatoriReplayOrContinuePopup(Clone) OnPressedContinueButton\nwait\nscreen");
		string[] screens = Play.Screens(output);

		Assert.DoesNotContain("no active object or GUI button named StoryResultSumatoriLiarsOutroBad", output);
		Assert.StartsWith("STORY\n", screens[1]);
		Assert.StartsWith("STORY_MAP", screens[2]);
		Assert.DoesNotContain("The landlord kept the key.", output);
		Assert.Contains("[page csSumatoriStoryResultLiars]", screens[3]);
	}

	[Fact]
	public void SumatoriEveryonesOpinionsOfASubStoryAndTheVoteOffered()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", Start
			+ "tap SumatoriStoryMapPage(Clone) OnPressedInfoRoomButton\nwait\ntap SumatoriInfoRoomPage(Clone) OnPressedAnotherStory\nwait\n"
			+ "tap SumatoriAnotherStoryListPopup(Clone) OnPressedOpinionButton\nwait\n"
			+ "tap SumatoriOpinionOfEveryonePopup(Clone) OnPressedConfirmButton\nwait\nscreen"));

		Assert.Contains("[popup csSumatoriOpinionOfEveryonePopup]", screens[0]);
		Assert.Contains("opinionLabels1: \"The letter was sent twice.\"", screens[0]);
		// The sub story not read yet: the vote button says so and takes no tap.
		Assert.Contains("voteButtonSprite: sprite koe_btn_mada", screens[0]);
		Assert.DoesNotContain("[popup csSumatoriSendMyOpinionPopup]", screens[0]);
	}
}
