using UnityEngine;
using Xunit;

// The stand-in prefabs and plugins as a player meets them: the parts a screen holds, taps only on the buttons shown, and the
// share plugin's answer.
public class HostStandInTests
{
	// THIEF's character room, opened from the story menu, runs its pages with no exception.
	[Fact]
	public void TheCharacterRoomOpensFromTheStoryMenu()
	{
		GameHost host = StoryTests.ToStory("01_01_01");
		string log = HostScreenTests.Log(host, "tap _optionMoneyMenu OnOpenClose", "frames 30", "tap _optionMoneyMenu OnCharInfo", "frames 60");

		Assert.NotNull(GameHost.Find("InformationPage(Clone)"));
		Assert.DoesNotContain("Exception:", log);
	}

	// The day's videos watched, the no-coin popup hides its video button: a tap on it plays no video.
	[Fact]
	public void AHiddenButtonsHandlerTakesNoTap()
	{
		GameHost host = Play.ReturningPlayer(u =>
		{
			u.MovieViews = GameServer.Server.MovieViewLimit;
			u.MovieDay = System.DateTime.Now.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
		});
		int videos = host.Server.Log.FindAll(p => p == "/apiGacha/getMoviereward").Count;
		host.Tap("ViaCoverFlowItem0002 OnPlayCurrent");
		host.Run("wait");
		host.Tap("NoCoinWithAddFreePopup(Clone) OnPlayMovie");
		host.Run("wait");

		Assert.NotNull(GameHost.Find("_objShop"));
		Assert.Equal(videos, host.Server.Log.FindAll(p => p == "/apiGacha/getMoviereward").Count);
	}

	// The share prompt's Twitter share: the plugin answers, the prompt closes and is not asked again on this device; the share
	// mission's reward can be received.
	[Fact]
	public void AShareFromThePromptCompletes()
	{
		GameHost host = Play.ReturningPlayer(u => u.StageStates["01_01_01"] = "read");
		host.Tap("ShareSnsPopup(Clone) OnTwitter");
		host.Run("wait");

		Assert.Null(GameHost.Find("ShareSnsPopup(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt(csAssistFunc.EncriptString("kuserkeythiefsnsdontshow")));

		host.Tap("_viaCoverFlowController OnMoveGachaMission");
		host.Run("wait");
		Assert.Contains("_labelClearTitle: \"Share the game once.\"", host.Screen());
		host.Tap("GachaThiefTabMissionItemCell000003 OnGetTicket");
		host.Run("wait");
		Assert.Contains("3", host.Server.Users[C.GM().GameInfo.UserInfo.UserID].ReceivedMissions);
	}
}
