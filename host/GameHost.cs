// The start: plays Unity's part for the game, headless. It starts the game server stand-in on 127.0.0.1,
// registers one builder per scene, loads the first scene and runs frames; a person or a script drives it
// with text commands (frames N, wait, screen, tap NAME, quit). It holds no game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHost
{
	public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>
	{
		{ "TITLE", typeof(csTitle) }, { "OPENING", typeof(csOpening) }, { "LOGIN", typeof(csLogin) }, { "REGIST", typeof(csRegist) },
		{ "RESOURCE_DOWNLOAD", typeof(csResourcesDownload) }, { "TOPPAGE", typeof(csTop) }, { "STORY_MAP", typeof(csStoryMap) },
		{ "READY_STORY", typeof(csReadyStory) }, { "LOAD_STORY", typeof(csLoadStory) }, { "STORY", typeof(csStory) },
		{ "STORY_RESULT", typeof(csStoryResult) }, { "SHOP", typeof(csShop) }, { "HELP", typeof(csHelp) }, { "GACHA", typeof(csGacha) },
		{ "QUEST", typeof(csQuestPage) }, { "STAFF_ROLL", typeof(csStaffRoll) }, { "TEST_PREVIEW", typeof(csPreview) },
		{ "TEST_DEPTH2", typeof(csTestDepth2) },
	};

	static GameServer.Server _server;

	public GameServer.Server Server { get { return _server; } }

	// One server a process: the game reads its URL once (C.URL_CURRENT).
	public static GameServer.Server StartServer(string dataDir)
	{
		if (_server == null)
		{
			_server = new GameServer.Server(dataDir, csFileManager.EncriptString, csFileManager.DecriptString).Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Url);
		}
		return _server;
	}

	// Prefabs whose callers ask for a base class hold the edition's own page.
	static readonly Dictionary<string, Type> TopPages = new Dictionary<string, Type>
	{
		{ "Project/Thief/Prefabs/TopPage", typeof(csTopThiefTopPage) },
	};

	public GameHost(string dataDir, string documentsPath)
	{
		StartServer(dataDir);
		EngineHost.Reset(documentsPath);
		foreach (KeyValuePair<string, Type> page in TopPages) EngineHost.PrefabHolds[page.Key] = page.Value;
		foreach (KeyValuePair<string, Type> scene in Scenes)
		{
			Type type = scene.Value;
			EngineHost.RegisterScene(scene.Key, () => BuildScene(type));
		}
	}

	// A scene as Unity would load it: the UI root tagged "MainRoot" holding the scene's class
	// (the scene class creates the GameManager object when there is none yet).
	static void BuildScene(Type sceneType)
	{
		GameObject root = new GameObject("MainRoot");
		root.tag = "MainRoot";
		EngineHost.AddFilledComponent(root, sceneType);
		// The login page's download part waits for the page (after the terms) instead of starting by itself.
		if (sceneType == typeof(csLogin))
			foreach (csResourcesDownload part in root.GetComponentsInChildren<csResourcesDownload>(true)) part.playAutomatically = false;
	}

	public void Boot()
	{
		SceneManager.LoadScene("TITLE");
		EngineHost.RunFrame();
	}

	public string Run(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
		case "frames": EngineHost.RunFrames(int.Parse(arg)); return "";
		case "wait": return EngineHost.RunUntilIdle(3000) ? "" : "still busy";
		case "screen": return Screen();
		case "tap": return Tap(arg) ? "" : "no active object named " + arg.Split(' ')[0];
		case "": return "";
		default: return "commands: frames N, wait, screen, tap NAME, quit";
		}
	}

	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
		foreach (GameObject root in EngineHost.Roots)
		{
			Print(root.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string shown = null;
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is csPopupComponentBase) shown = "[popup " + c.GetType().Name + "]" + Handlers(c);
			else if (c is csFullSCComponentBase) shown = "[page " + c.GetType().Name + "]" + Handlers(c);
			else if (c is UILabel && ((UILabel)c).enabled && !string.IsNullOrEmpty(((UILabel)c).text)) shown = "\"" + ((UILabel)c).text.Replace("\n", " / ") + "\"";
			else if (c is UISprite && ((UISprite)c).enabled && !string.IsNullOrEmpty(((UISprite)c).spriteName)) shown = "sprite " + ((UISprite)c).spriteName;
			else if (c is UITexture && ((UITexture)c).enabled && ((UITexture)c).mainTexture != null) shown = "texture " + ((UITexture)c).mainTexture.name;
			if (shown != null) break;
		}
		if (shown != null) sb.Append(' ', depth * 2).Append(t.name).Append(": ").AppendLine(shown);
		foreach (Transform child in t) Print(child, shown != null ? depth + 1 : depth, sb);
	}

	static readonly string[] Messages = { "OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnClick", "OnPress", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus" };

	// The handlers a page's or popup's buttons call (their prefabs are not here): parameterless On* methods of its class.
	static string Handlers(Component c)
	{
		List<string> names = new List<string>();
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name.StartsWith("On") && m.GetParameters().Length == 0 && Array.IndexOf(Messages, m.Name) < 0 && !names.Contains(m.Name)) names.Add(m.Name);
		return names.Count == 0 ? "" : " buttons: " + string.Join(" ", names);
	}

	// What a tap on that object does in Unity: OnClick on its components (a UIButton runs its onClick);
	// "tap NAME METHOD" is a tap on the button that the object's prefab wires to METHOD.
	public bool Tap(string what)
	{
		string[] parts = what.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length > 0 ? Find(parts[0]) : null;
		if (go == null) return false;
		go.SendMessage(parts.Length > 1 ? parts[1] : "OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrame();
		return true;
	}

	public static GameObject Find(string name)
	{
		foreach (GameObject root in EngineHost.Roots)
		{
			GameObject found = Find(root.transform, name);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject Find(Transform t, string name)
	{
		if (!t.gameObject.activeInHierarchy) return null;
		if (t.name == name) return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = Find(child, name);
			if (found != null) return found;
		}
		return null;
	}
}
