// Stand-in for UnityEngine.Resources: text and images from a folder on disk (GAME_RESOURCES, default data/Resources); any other
// path loads as a stand-in prefab, a GameObject that gets the components game code asks it for; a sound is a silent clip.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly string[] s_textExt = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		static string Root
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				return string.IsNullOrEmpty(r) ? Path.Combine("data", "Resources") : r;
			}
		}

		internal static void Forget()
		{
			foreach (Object o in s_loaded.Values)
				if (o is GameObject) EngineHost.DestroyNow(o);
			s_loaded.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object file = LoadFile(path, s_textExt, "t");
			if (file != null && systemTypeInstance.IsInstanceOfType(file)) return file;
			file = LoadFile(path, s_imageExt, "i");
			if (file != null && systemTypeInstance.IsInstanceOfType(file)) return file;
			if (systemTypeInstance == typeof(AudioClip)) return Silent(path);
			if (!systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return null;
			Object prefab;
			// A path with no text or image file still gives a GameObject here, while Unity's
			// Resources.Load returns null when a path holds no asset.
			if (!s_loaded.TryGetValue("p:" + path, out prefab))
			{
				GameObject go = new GameObject(Path.GetFileName(path), GameObject.Placement.Asset);
				go.m_standIn = true;
				go.m_prefabRoot = true;
				PrefabHolds(go, path);
				s_loaded["p:" + path] = prefab = go;
			}
			return prefab;
		}

		// No sound files ship: a clip asked for is silent and has no length.
		static Object Silent(string path)
		{
			Object clip;
			if (!s_loaded.TryGetValue("a:" + path, out clip)) s_loaded["a:" + path] = clip = AudioClip.Create(Path.GetFileName(path), 0, 1, 44100, false);
			return clip;
		}

		static void PrefabHolds(GameObject go, string path)
		{
			Type held;
			if (EngineHost.PrefabHolds.TryGetValue(path, out held)) go.m_holds = held;
		}

		static Object LoadFile(string path, string[] exts, string kind)
		{
			Object o;
			if (s_loaded.TryGetValue(kind + ":" + path, out o)) return o;
			foreach (string ext in exts)
			{
				string f = Path.Combine(Root, path + ext);
				if (!File.Exists(f)) continue;
				byte[] data = File.ReadAllBytes(f);
				if (kind == "t") o = new TextAsset(data);
				else
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(data);
					o = tex;
				}
				o.name = Path.GetFileName(path);
				s_loaded[kind + ":" + path] = o;
				return o;
			}
			return null;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads assets that nothing references
		/// and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
