// Stand-in for assorted UnityEngine services (Debug, Random, TextAsset, AssetBundle, GUI, GUILayout, GUITexture, Handheld, SystemInfo, JsonUtility, AndroidJavaClass/Object) and the empty UnityEngine.UI / UnityEngine.SocialPlatforms namespaces.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool s_verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message != null ? message.ToString() : "Null"));
		}

		public static void Log(object message) { if (s_verbose) Write("", message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (s_verbose) Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
	}

	// seeded once with a fixed value, so runs repeat exactly
	public static class Random
	{
		static readonly System.Random s_rng = new System.Random(20240101);

		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_rng.NextDouble() * (max - min); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}

	// a bundle gives the asset a caller asks for by name, as the packed bundle would have held it
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		public T LoadAsset<T>(string assetName) where T : Object
		{
			Object o;
			if (!m_assets.TryGetValue(assetName, out o) || !(o is T))
			{
				o = Activator.CreateInstance<T>();
				o.name = assetName;
				m_assets[assetName] = o;
			}
			return (T)o;
		}
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) m_assets.Clear(); }
	}

	// immediate-mode debug GUI: draws nothing; a button is pressed by its text (EngineHost.GuiPress) for one OnGUI pass
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool Button(Rect position, string text) { return EngineHost.TakeGuiPress(text); }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return EngineHost.TakeGuiPress(text); }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "0123456789abcdef0123456789abcdef01234567" : id;
			}
		}
		public static string deviceModel { get { return "Headless Device"; } }
		public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
		public static string graphicsDeviceName { get { return "Headless"; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
		};
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }
	}

	// Java bridge: there is no Java side headless, so calls do nothing and answer default, but for the share plugin (ShareSns). A
	// share opens the share app, which posts nothing here and returns: in the next frame the app is paused and resumed
	// (OnApplicationPause), and for Twitter and Facebook the plugin answers the share listener, the object SNSMGR, with
	// responseSuccess and the network's name (as UnitySendMessage does); for LINE it sends no answer, the return is its answer.
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_class;
		public AndroidJavaObject(string className, params object[] args) { m_class = className; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { Share(methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { Share(methodName); return default(T); }

		void Share(string method)
		{
			string sns = method == "shareTwitter" ? "Twitter" : method == "shareFB" ? "Facebook" : method == "shareLine" ? "Line" : null;
			if (sns == null || !m_class.EndsWith(".ShareSns")) return;
			EngineHost.Later(() =>
			{
				EngineHost.SendPause(true);
				EngineHost.SendPause(false);
				GameObject listener = GameObject.Find("SNSMGR");
				if (sns != "Line" && listener != null) listener.SendMessage("responseSuccess", sns);
			});
		}
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

// named only in `using` lines; a namespace shows in another assembly only through a type it holds
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
