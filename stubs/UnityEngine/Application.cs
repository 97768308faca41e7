// Stand-in for UnityEngine.Application and Time: an Android player on a fixed stand-in clock; the documents folder comes from GAME_DATA_PATH.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public sealed class Application
	{
		static string s_dataPath;

		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null) SetDataPath(null);
				return s_dataPath;
			}
		}

		// null: the GAME_DATA_PATH setting, else "run/data" under the current directory.
		internal static void SetDataPath(string path)
		{
			if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(path)) path = Path.Combine("run", "data");
			s_dataPath = Path.GetFullPath(path);
			Directory.CreateDirectory(s_dataPath);
		}

		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>
		/// This always reports a local-area connection, whereas Unity reports the device's actual
		/// network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string loadedLevelName { get { return EngineHost.s_sceneName; } }

		/// <summary>
		/// This only records the address in EngineHost.OpenedUrls; Unity opens it in the device's
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }

		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public sealed class Time
	{
		static float s_timeScale = 1f;

		public static float time { get { return (float)EngineHost.s_time; } }
		public static float deltaTime { get { return EngineHost.FrameStep * s_timeScale; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
		public static float realtimeSinceStartup { get { return (float)EngineHost.s_realTime; } }
	}
}
