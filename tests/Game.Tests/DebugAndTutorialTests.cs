using System.Linq;
using UnityEngine;
using Xunit;

// Tutorials and the debug build's pages.
public class DebugAndTutorialTests
{
	// A tap once the screen takes taps; what it starts is drawn over the next frames.
	static void Tap(GameHost host, string what = "MainRoot")
	{
		host.Run("frames 30");
		host.Tap(what);
		host.Run("wait");
		host.Run("frames 30");
	}

	// A first start goes straight into the first stage once the notices are read.
	static GameHost ToFirstStage()
	{
		GameHost host = Play.ToMap();
		for (int i = 0; i < 5 && GameHost.Find("Popup(Clone)") != null; i++) Tap(host, "Popup(Clone) OnOk");
		return host;
	}

	// The first scene (two rows, a choice, an answer, the end) is read on to the last row of the stage's second scene.
	static GameHost ToLastRowOfTheFirstStage()
	{
		GameHost host = ToFirstStage();
		Tap(host);
		Tap(host);
		Tap(host, "SelectThiefNormal(Clone) OnSelect01");
		Tap(host);
		Tap(host);
		Tap(host);
		return host;
	}

	static GameServer.User Me(GameHost host) { return host.Server.Users.Values.Single(); }

	// The first stage's end starts its tutorial; it is read step by step, reported to the server, kept as
	// finished on the device, and the story goes on.
	[Fact]
	public void TheFirstStagesEndShowsItsTutorialThenGoesOn()
	{
		GameHost host = ToLastRowOfTheFirstStage();
		Assert.Contains("\"Case closed, for today.\"", host.Screen());

		Tap(host);
		Assert.True(csTutorialManager.IsTutorial());
		Assert.Contains("\"The first case is closed.\"", host.Screen());
		Assert.DoesNotContain("01_01_01_02_01", Me(host).EndedScenes);

		Tap(host, "Tutorial(Clone) OnUpdateToStory");
		Assert.Contains("\"The next case starts now.\"", host.Screen());
		Tap(host, "Tutorial(Clone) OnUpdateToStory");

		Assert.Null(GameHost.Find("Tutorial(Clone)"));
		Assert.False(csTutorialManager.IsTutorial());
		Assert.Equal(new[] { "TU00001" }, Me(host).ClearedTutorialSteps);
		Assert.Equal("TU00001", csFileManager.readFile("tt.ztx"));
		Assert.Contains("01_01_01_02_01", Me(host).EndedScenes);
	}

	// The tutorials are matched by start type, scene and detail (an advance check starts nothing).
	[Fact]
	public void TutorialsMatchTheirSceneEndOnly()
	{
		ToFirstStage();
		Assert.Equal("STORY", Play.Scene);
		Assert.True(csTutorialManager.HaveTutorialWithType(csTutorialMasterInfo.StartType.ScenarioEnd));
		Assert.True(csTutorialManager.PrepareCheckTutorial(csTutorialMasterInfo.StartType.ScenarioEnd, "01_01_01_02_01"));
		Assert.False(csTutorialManager.IsTutorial());
		Assert.False(csTutorialManager.PrepareCheckTutorial(csTutorialMasterInfo.StartType.ScenarioEnd, "01_01_01_01_01"));
		Assert.False(csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Popup, "01_01_01_02_01"));
	}

	// The debug build stays on the top page and shows its debug buttons; XML reloads the master tables
	// from the server; the SUMATORI map's PREVIEW button opens the preview scene. Without the debug build no debug
	// button is drawn.
	[Fact]
	public void TheDebugBuildsButtonsReloadTheTablesAndOpenThePreview()
	{
		string thief = Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\nscreen\ntap XML\nwait\nscreen", "GAME_DEBUG=1");
		Assert.Contains("GUI buttons: MAP NEW, XML, SAMPLE A", thief);
		Assert.DoesNotContain("scene: STORY", thief);
		Assert.Contains("lbTitle: \"SUCCESS\"", thief);

		string sumatori = Play.Host("SUMATORI", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\ntap PREVIEW\nwait\nscreen", "GAME_DEBUG=1");
		Assert.Contains("scene: TEST_PREVIEW", sumatori);
		Assert.Contains("PrevScene=STORY_MAP", sumatori);

		string normal = Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap XML\nscreen");
		Assert.Contains("no active object or GUI button named XML", normal);
	}
}
