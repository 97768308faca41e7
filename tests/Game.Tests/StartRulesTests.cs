/*
 * Checks start and scene rules from outside: another edition reaching its map through terms and
 * tap-to-start, the scene stack kept by MoveScene and unwound by MovePrevScene with each scene's
 * swap data, and the return to the title after a server reply of 8000. Tests drive a GameHost with
 * script commands such as "wait", "frames 2" and "tap", and read the scene from both Play.Scene
 * and the game manager's eSceneState.
 */
using System.Linq;
using Xunit;

using State = csGameManager.SceneState;

public class StartOtherEditionTests
{
	[Fact]
	public void Detect2StartsThroughTapToStartToItsMap()
	{
		// One command per line; the text the run returns, ended by "screen", is what the asserts
		// search.
		string output = Play.Host("DETECT2", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\nscreen");

		Assert.Contains("scene: STORY_MAP", output);
		Assert.Contains("[page csStoryMapDetect2MapPage]", output);
	}
}

public class SceneStackTests
{
	// The scene is loaded at the next frame; the map is not waited on, as it goes on by itself.
	static void Reached(GameHost host, State expected)
	{
		host.Run(expected == State.STORY_MAP ? "frames 2" : "wait");
		Assert.Equal(expected.ToString(), Play.Scene);
		Assert.Equal(expected, C.GM().eSceneState);
	}

	[Fact]
	public void MoveSceneKeepsEachSceneWithItsSwapDataForMovePrevScene()
	{
		GameHost host = Play.ToMap();
		csGameManager gm = C.GM();

		gm.MoveScene(State.HELP);
		Reached(host, State.HELP);
		Assert.Equal(State.STORY_MAP, gm.SwapData.PrevScene);

		// Swap data given here, with init type 3, comes back with SHOP when a later MovePrevScene
		// returns to it.
		gm.MoveScene(State.SHOP, new csSceneSwapData(State.HELP, 3, 0));
		Reached(host, State.SHOP);
		gm.MoveScene(State.STAFF_ROLL);
		Reached(host, State.STAFF_ROLL);
		Assert.Equal(State.SHOP, gm.SwapData.PrevScene);

		gm.MovePrevScene();
		Reached(host, State.SHOP);
		Assert.Equal(3, gm.SwapData.SceneInitType);

		gm.MovePrevScene();
		Reached(host, State.HELP);
		Assert.Equal(State.STORY_MAP, gm.SwapData.PrevScene);
	}

	[Fact]
	public void NoStackAndHomeKeepNothingToGoBackTo()
	{
		GameHost host = Play.ToMap();
		csGameManager gm = C.GM();

		gm.MoveScene(State.HELP);
		Reached(host, State.HELP);
		// HELP is still PrevScene for SHOP, yet going back from SHOP lands on the map, whose own
		// PrevScene is TOPPAGE.
		gm.MoveSceneNoStack(State.SHOP, null);
		Reached(host, State.SHOP);
		Assert.Equal(State.HELP, gm.SwapData.PrevScene);

		gm.MovePrevScene();
		Reached(host, State.STORY_MAP);
		Assert.Equal(State.TOPPAGE, gm.SwapData.PrevScene);

		gm.MoveScene(State.HELP);
		Reached(host, State.HELP);
		gm.MoveSceneHome();
		Reached(host, State.STORY_MAP);
		Assert.Equal(State.HELP, gm.SwapData.PrevScene);
		Assert.Equal((byte)csStoryMap.InitType.ThiefViaCoverFlowMapPage, gm.SwapData.SceneInitType);

		// Nothing kept: back goes home again.
		gm.MovePrevScene();
		Reached(host, State.STORY_MAP);
		Assert.Equal(State.STORY_MAP, gm.SwapData.PrevScene);
	}
}

public class ReplyRulesTests
{
	[Fact]
	public void FailedReply8000ShowsTheMessageAndReturnsToTheTitle()
	{
		GameHost host = Play.ToMap();
		string id = C.GM().GameInfo.UserInfo.UserID;
		// Counted before the failure, so the recovery must add exactly one login.
		int logins = host.Server.Log.Count(p => p == "/apiUser/loginWithoutId");

		// The device has lost its user: the server answers the map's request with 8000.
		C.GM().GameInfo.UserInfo.UserID = "";
		C.GM().MoveSceneHome();
		host.Run("wait");
		Assert.Contains("(code 8000)", host.Screen());

		host.Tap("Popup(Clone) OnOk");
		Assert.Equal("TITLE", Play.Scene);
		host.Run("wait");

		// The start runs again and finds the device's user.
		Assert.Equal(logins + 1, host.Server.Log.Count(p => p == "/apiUser/loginWithoutId"));
		Assert.Equal(id, C.GM().GameInfo.UserInfo.UserID);
		// The device's user is found again, so no second user is made on the server.
		Assert.Single(host.Server.Users);
	}
}
