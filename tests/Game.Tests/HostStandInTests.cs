using UnityEngine;
using Xunit;

// The stand-in prefabs and plugins as a player meets them: the parts a screen holds and the share plugin's answer.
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
