using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Screens whose contents the stand-in prefabs hold as the real ones do, and the controls a prefab wires, reached as a person does.
public class HostScreenTests
{
	// The game's log while the action runs (exceptions included).
	internal static string Log(GameHost host, params string[] commands)
	{
		TextWriter before = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { foreach (string c in commands) host.Run(c); }
		finally { Console.SetError(before); }
		return log.ToString();
	}

	static GameObject Centred()
	{
		return UnityEngine.Object.FindObjectOfType<csCenterOnChildScale>().centeredObject;
	}

	// THIEF's cover-flow map: a card is centred and its chapter named, the arrows move the centre, and a locked card's play
	// button takes no tap.
	[Fact]
	public void ThiefMapCentresACardAndItsArrowsMoveTheCentre()
	{
		GameHost host = Play.ReturningPlayer();
		string log = Log(host, "frames 50");
		GameObject first = Centred();
		Assert.NotNull(first);
		Assert.Contains("_labelChapterNumber: \"", host.Screen());

		log += Log(host, "tap _viaCoverFlowController OnNextItem", "frames 50");
		Assert.NotEqual(first, Centred());
		log += Log(host, "tap _viaCoverFlowController OnPrevItem", "frames 50");
		Assert.Equal(first, Centred());
		Assert.DoesNotContain("Exception:", log);

		csStoryMapThiefViaCoverFlowItem locked = UnityEngine.Object.FindObjectsOfType<csStoryMapThiefViaCoverFlowItem>().First(c => !c._playBtn._button.isEnabled);
		host.Tap(locked.name + " OnPlayCurrent");
		host.Run("frames 60");
		Assert.Equal("STORY_MAP", Play.Scene);
		Assert.Null(GameHost.Find("Popup(Clone)"));
	}

	// THIEF's gacha missions: each row shows its mission in the look of its state (the tutorial's reward received, the login
	// draw's cleared, the others not yet).
	[Fact]
	public void ThiefGachaMissionRowsShowTheirMissions()
	{
		GameHost host = Play.ReturningPlayer(u => { u.EndedTutorials.Add("TU00001"); u.ReceivedMissions.Add("1"); });
		string log = Log(host, "tap _viaCoverFlowController OnMoveGachaMission", "wait");
		string[] rows = UnityEngine.Object.FindObjectsOfType<csGachaThiefTabMissionItem>().Select(r => r.transform.Find("_spriteBG").GetComponent<UISprite>().spriteName
			+ " " + r.GetComponentsInChildren<UILabel>().Single(l => l.name.EndsWith("Title") && l.text.Length > 0).text).ToArray();
		Assert.Equal(new[] { "bn_mission_sumi Finish the tutorial.", "bn_mission_tassei Draw the login gacha once.",
			"bn_mission_mi Share the game once.", "bn_mission_mi Draw the stardust gacha 10 times." }, rows);
		Assert.DoesNotContain("Exception:", log);
	}

	// A slider of the THIEF option popup moves the volume as it is dragged.
	[Fact]
	public void OptionSliderSetsTheVolume()
	{
		GameHost host = Play.ToMap();
		csThiefOptionPopup.GetPopupWithTitle("Options");
		host.Run("set MutableOption01BGMSlider/_slider 0.25");
		Assert.Equal(0.25f, C.GM().GameInfo.Bgm);
	}

	// DETECT's other-settings page: its sliders and on / off pairs, set and kept when it is opened again.
	[Fact]
	public void DetectOptionsPageShowsItsControlsAndKeepsWhatIsSet()
	{
		string[] screens = Play.Screens(Play.Host("DETECT", Play.EditionStart + "tap DetectStoryMapPage(Clone) OnEtc\nwait\n"
			+ "tap vibeToggles1\nset _sliders0 0.25\ntap OptionSetting(Clone) OnClose\nwait\ntap DetectStoryMapPage(Clone) OnEtc\nwait\nscreen"));

		Assert.Contains("_sliders0: [slider 0.25]", screens[0]);
		Assert.Contains("_sliders1: [slider 0.5]", screens[0]);
		Assert.Contains("vibeToggles0: [toggle False]", screens[0]);
		Assert.Contains("skipToggles1: [toggle True]", screens[0]);
	}

	const string Read = Play.Read;

	// SUMATORI: the first file played, its liar found, its answer read and its story result left for its quiz.
	const string SumatoriFirstFileSolved = Play.SumatoriToQuiz;

	// SUMATORI: the quiz after the first file's answer is played: four choices a question, a wrong pick shows the next button,
	// and the result page, its prize and its rank's closing words shown, is left for the map.
	[Fact]
	public void SumatoriQuizIsPlayedToItsResultAndLeft()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", SumatoriFirstFileSolved
			+ Play.SumatoriQuizPlay + "tap _cards2 OnButtonSelected\nwait\nscreen\ntap _buttonNext\nframes 200\n"
			+ "tap _cards1 OnButtonSelected\nwait\ntap _buttonNext\nwait\nscreen\ntap StoryResultSumatoriQuizResult(Clone) OnButtonSelected\nwait\nscreen"));

		Assert.Contains("[page csSumatoriStoryResultQuizGame]", screens[0]);
		Assert.Contains("_cards3: [button disabled]", screens[0]);
		Assert.Contains("_spriteTimerSecondList1: sprite quiz_time_", screens[0]);
		Assert.Equal(4, screens[0].Split("_labelContent: ").Length - 1);
		Assert.Contains("_buttonNext: [button OnNextQuestion]", screens[0]);
		Assert.Contains("[page csSumatoriStoryResultQuizResult]", screens[1]);
		Assert.Contains("_labelConclusion: \"Read the case again and try once more.\"", screens[1]);
		Assert.StartsWith("STORY_MAP", screens[2]);
	}

	// SUMATORI's second file played again from the start (the map comes back on it) reads its first chapter; the file ends in
	// the mind-liar: suspects dragged onto the mind and the body open the decision, which is sent.
	[Fact]
	public void SumatoriMindLiarSuspectsAreDraggedOntoTheTargetsAndDecided()
	{
		const string PlayAgain = "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\n";
		string[] screens = Play.Screens(Play.Host("SUMATORI", SumatoriFirstFileSolved
			+ "tap StoryResultSumatoriQuiz(Clone) OnSkip\nwait\ntap Popup(Clone) OnYes\nwait\ntap SumatoriStoryMapPage(Clone) OnPressedPageNext\nwait\n"
			+ PlayAgain + "tap Popup(Clone) OnYes\nwait\n" + Read + Read + Read
			+ PlayAgain + "tap SumatoriReplayOrContinuePopup(Clone) OnPressedReplayButton\nwait\ntap Popup(Clone) OnYes\nwait\nscreen\n"
			+ Read + Read + Read + PlayAgain + "tap SumatoriReplayOrContinuePopup(Clone) OnPressedContinueButton\nwait\nscreen\n"
			+ "drag LiarItem0000_1 _mindArea\nwait\nscreen\ndrag LiarItem0002_3 _bodyArea\nwait\nscreen\ntap _buttonDicision\nwait\nscreen"));

		Assert.StartsWith("STORY\n", screens[0]);
		Assert.Contains("\"Two people, one story.\"", screens[0]);
		Assert.Contains("LiarItem0002_3: [csSumatoriStoryResultMindLiarItem]", screens[1]);
		Assert.Contains("_buttonDicision: [button disabled OnDicision]", screens[2]);
		Assert.Contains("_buttonDicision: [button OnDicision]", screens[3]);
		Assert.Contains("StoryResultSumatoriLiarsOutro", screens[4]);
	}

	// The date-of-birth wheel: the year dragged to the middle is the one picked.
	[Fact]
	public void AgePickerTakesTheYearDraggedToTheMiddle()
	{
		GameHost host = Play.ToMap();
		csSelectAgePopup.createInstanceFromPrefab();
		host.Run("wait");
		int year = 0;
		UnityEngine.Object.FindObjectOfType<csSelectAgePopup>().evSelected += (y, m, d) => year = y;
		Assert.Contains("_label: \"1984\" [#2]", host.Screen());

		host.Run("drag _label#2 _label");
		host.Tap("SelectAgePopup(Clone) OnSelected");
		Assert.Equal(1984, year);
	}

	// SUMATORI's debug list of popups: a cell's tap reaches the list's handler through the cell's button (UIButton.current).
	[Fact]
	public void SumatoriPopupListCellOpensItsPopup()
	{
		string[] screens = Play.Screens(Play.Host("SUMATORI", Play.EditionStart + "tap POPUP LIST\nwait\ntap 009:Option\nwait\nscreen", "GAME_DEBUG=1"));

		Assert.Contains("[popup csSumatoriOptionPopup]", screens[0]);
	}

	// The story scene's auto-play button: turned off, the story waits for taps; turned on again, it reads on to the choice.
	[Fact]
	public void StoryAutoPlayButtonStopsAndStartsTheReading()
	{
		string[] screens = Play.Screens(Play.Host("THIEF", "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\n"
			+ "tap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n"
			+ "tap StoryAutoPlayBtn OnTouchBtn\nframes 300\nscreen\ntap StoryAutoPlayBtn OnTouchBtn\nframes 300\nscreen"));

		Assert.StartsWith("STORY\n", screens[0]);
		Assert.Contains("StorySkipBtn: [csStorySkipBtn]", screens[0]);
		Assert.DoesNotContain("_labelQuestion", screens[0]);
		Assert.Contains("_labelQuestion: \"Where do we start?\"", screens[1]);
	}
}
