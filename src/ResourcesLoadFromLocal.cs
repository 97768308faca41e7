using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Loads downloaded resources from the documents folder (Application.persistentDataPath).
/// Images (.zmg) go to Texture2D.LoadImage as they are stored; a missing image gives null.
/// Texts (.zxt) are read as plain text.
/// The instance LoadFile calls answer at once: first from Resources (the paths the
/// game ships, e.g. "Project/Thief/Sound/..."), then, for textures, from the .zmg file in the
/// documents folder. No asset bundles are stored there, so anything else answers null with no
/// bundle, which every caller takes as "not found".
/// </summary>
public class ResourcesLoadFromLocal : MonoBehaviour
{
	/// <summary>
	/// Full path of a file in the documents folder.
	/// </summary>
	public static string pathForDocumentsFile(string filename)
	{
		return Application.persistentDataPath + "/" + filename;
	}

	/// <summary>
	/// The image "&lt;rel&gt;.zmg" in the documents folder, or null when it is missing.
	/// </summary>
	public static Texture2D loadTexFromDocZmgFile(string rel)
	{
		return loadTextureFromZmgFile(pathForDocumentsFile(rel + ".zmg"), TextureFormat.RGBA32);
	}

	/// <summary>
	/// The image file at the full path, or null when it is missing.
	/// </summary>
	public static Texture2D loadTextureFromZmgFile(string path, TextureFormat format)
	{
		if(File.Exists(path) == false)
		{
			return null;
		}

		Texture2D tex = new Texture2D(2, 2, format, false);
		tex.LoadImage(File.ReadAllBytes(path));
		tex.name = Path.GetFileNameWithoutExtension(path);
		return tex;
	}

	/// <summary>
	/// The lines of a text file in the documents folder; empty when it is missing.
	/// </summary>
	public static string[] LoadTextForDocumentsFile(string rel)
	{
		string path = pathForDocumentsFile(rel);
		if(File.Exists(path) == false)
		{
			return new string[0];
		}
		return File.ReadAllLines(path);
	}

	/// <summary>
	/// The text of a .zxt file at the full path; empty when it is missing.
	/// </summary>
	public static string LoadFromResourceZXT(string path)
	{
		if(File.Exists(path) == false)
		{
			return string.Empty;
		}
		return File.ReadAllText(path);
	}

	/// <summary>
	/// A texture shipped in Resources.
	/// </summary>
	public static Texture Load(string path)
	{
		return Resources.Load(path) as Texture;
	}

	public void LoadFile(string dir, string file, Type type, Action<object> callback)
	{
		LoadFile(dir, file, type, delegate(object obj, AssetBundle bundle)
		{
			callback(obj);
		});
	}

	public void LoadFile(string dir, string file, Type type, Action<object, AssetBundle> callback)
	{
		UnityEngine.Object obj = Resources.Load(dir + file, type);
		if(obj == null && typeof(Texture).IsAssignableFrom(type))
		{
			obj = loadTextureFromZmgFile(pathForDocumentsFile(dir + file + ".zmg"), TextureFormat.RGBA32);
		}

		callback(obj, null);
		Destroy(this);
	}

	/// <summary>
	/// Sets the image "&lt;path&gt;&lt;file&gt;.zmg" (path is a full folder path) on the widget on the
	/// next frame; a missing image leaves the widget as it is.
	/// </summary>
	public void LoadFromAssetbundleSingleImage(string path, string file, UITexture target)
	{
		StartCoroutine(loadSingleImage(path + file + ".zmg", target));
	}

	private IEnumerator loadSingleImage(string path, UITexture target)
	{
		yield return null;

		Texture2D tex = loadTextureFromZmgFile(path, TextureFormat.RGBA32);
		if(tex != null && target != null)
		{
			target.mainTexture = tex;
		}
		Destroy(this);
	}
}
