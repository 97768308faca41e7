// The tests' way into the game: a fresh start through the host's own boot path, and the host run as a person runs it.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Play
{
	public static readonly string Root = FindRoot();

	static Play()
	{
		Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(Root, "data", "Resources"));
		// The server's users are kept in a file of the tests' own, not in the developer's run/.
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", NewDocuments() + ".json");
	}

	// The checkout this file was built from.
	static string FindRoot([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", ".."));
	}

	public static string NewDocuments()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	// A first start on a new device: the server forgets its users and the paths asked; the game boots to the terms popup.
	public static GameHost Boot(string documents = null)
	{
		GameHost host = new GameHost(Path.Combine(Root, "data"), documents ?? NewDocuments());
		if (documents == null) { host.Server.Users.Clear(); host.Server.Log.Clear(); }
		host.Boot();
		host.Run("wait");
		return host;
	}

	// Boots and agrees to the terms where asked: the game downloads, logs in and goes on to the edition's map.
	public static GameHost ToMap(string documents = null)
	{
		GameHost host = Boot(documents);
		if (GameHost.Find("CheckTermPopup(Clone)") != null) host.Tap("CheckTermPopup(Clone) OnAgree");
		host.Run("wait");
		return host;
	}

	// A returning player on the drawn map: a first start on a new device, the first scene read (a player who has read
	// none plays for the first time again), the server's state of the user set as the test needs it, then a second
	// start past the day's login gacha and the notices.
	public static GameHost ReturningPlayer(Action<GameServer.User> before = null)
	{
		string documents = NewDocuments();
		GameHost.StartServer(Path.Combine(Root, "data")).Users.Clear();
		GameHost first = ToMap(documents);
		first.Server.Users[C.GM().GameInfo.UserInfo.UserID].EndedScenes.Add("01_01_01_01_01");
		if (before != null) before(first.Server.Users[C.GM().GameInfo.UserInfo.UserID]);
		GameHost host = Boot(documents);
		host.Run("wait");
		if (GameHost.Find("ThiefStarLoginPopup(Clone)") != null) host.Tap("ThiefStarLoginPopup(Clone) OnTouchResult");
		host.Run("wait");
		for (int i = 0; i < 5 && GameHost.Find("Popup(Clone)") != null; i++)
		{
			host.Tap("Popup(Clone) OnOk");
			host.Run("wait");
		}
		return host;
	}

	public static string Scene { get { return SceneManager.GetActiveScene().name; } }

	// A first start of an edition other than THIEF as a person plays it: terms, TAP TO START, the three notices.
	public const string EditionStart = "wait\ntap CheckTermPopup(Clone) OnAgree\nwait\ntap TopPage(Clone) OnTapToStart\nwait\n"
		+ "tap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\ntap Popup(Clone) OnOk\nwait\n";

	// A tap on the story screen once it takes taps.
	public const string Read = "frames 30\ntap MainRoot\nwait\n";

	// SUMATORI's first file played from the map, its first chapter read through its choice; the map's play goes on with the liar selection.
	public const string SumatoriToLiars = EditionStart + "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap Popup(Clone) OnYes\nwait\n"
		+ Read + Read + "tap SelectMoneyNormal(Clone) OnSelect01\nwait\n" + Read + Read + "frames 30\n"
		+ "tap SumatoriStoryMapPage(Clone) OnPressedPlayButton\nwait\ntap SumatoriReplayOrContinuePopup(Clone) OnPressedContinueButton\nwait\n";

	// SUMATORI's first file: the right liar found and the answer read to the file's ending, whose story result shows.
	public const string SumatoriAnswerRead = SumatoriToLiars + "tap StoryResultSumatoriLiars(Clone) OnSelectCharacter2\nwait\n"
		+ "tap StoryResultSumatoriLiarsOutroGood(Clone) OnButtonNext\nwait\n" + Read + Read + Read;

	// SUMATORI's story result, its cards flipped, left: on to the quiz the server says follows, else to the map.
	public const string SumatoriResultNext = "tap StoryResultSumatoriStoryResult(Clone) OnPressedNextButton\nwait\n";

	// SUMATORI's first file solved and its story result left: the file's quiz.
	public const string SumatoriToQuiz = SumatoriAnswerRead + SumatoriResultNext;

	// The quiz begun, and the next question: the frames its cards take to open. A question's countdown counts real seconds
	// from then on, so no `wait` (which would run out the time on a slow machine) falls while a question is asked.
	public const string SumatoriQuizPlay = "tap StoryResultSumatoriQuiz(Clone) OnPlay\nframes 100\n";
	public const string SumatoriQuizNext = "tap StoryResultSumatoriQuizGame(Clone) OnNextQuestion\nframes 200\n";

	// The host's output cut into the screens printed by each `screen`.
	public static string[] Screens(string output)
	{
		return output.Split(new[] { "scene: " }, StringSplitOptions.None).Skip(1).ToArray();
	}

	// The host program run with an edition's setting, fed a script: what a person sees.
	// settings: further settings of the run, "NAME=VALUE" (e.g. "GAME_DEBUG=1"). Each run has a server state file of its
	// own unless a setting names one (GAME_SERVER_STATE) for two runs to share.
	public static string Host(string project, string script, params string[] settings)
	{
		return Host(project, script, out _, settings);
	}

	// The same run, and the game's log (standard error, exceptions included).
	public static string Host(string project, string script, out string log, params string[] settings)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root,
		};
		info.Environment["GAME_PROJECT"] = project;
		info.Environment["GAME_DATA_PATH"] = NewDocuments();
		info.Environment["GAME_SERVER_STATE"] = NewDocuments() + ".json";
		foreach (string s in settings) info.Environment[s.Substring(0, s.IndexOf('='))] = s.Substring(s.IndexOf('=') + 1);
		using (Process p = Process.Start(info))
		{
			p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
			p.StandardInput.Close();
			StringBuilder errors = new StringBuilder();
			p.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			if (p.WaitForExit(120000)) p.WaitForExit();
			lock (errors) log = errors.ToString();
			return output;
		}
	}
}
