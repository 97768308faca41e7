using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads images one after another and keeps them in the documents folder. A file already on
/// disk (for story images: with the same version) is not fetched again. When done, the texture is
/// set on the UITexture given, or the object is sent to target's callbackMethod.
/// </summary>
public class csDownloadManager : MonoBehaviour
{
	private const int kRETRY_MAX = 3;
	private const string kVERSION_KEY = "csDownloadManager_ver_";

	/// <summary>Only save the files; no texture is made.</summary>
	public bool IsDownloadOnly = false;

	/// <summary>Try a failed download again, up to kRETRY_MAX times.</summary>
	public bool IsRetryMode = false;

	private List<csDownloadObject> _queue = new List<csDownloadObject>();
	private csDownloadObject _current = null;
	private Coroutine _worker = null;

	public void addDownloadTexture(string url, string filename, int width, int height, GameObject target, string callbackMethod)
	{
		csDownloadObject obj = new csDownloadObject();
		obj.url = url;
		obj.filename = filename;
		obj.savePath = ResourcesLoadFromLocal.pathForDocumentsFile(filename);
		obj.version = -1;
		obj.width = width;
		obj.height = height;
		obj.target = target;
		obj.callbackMethod = callbackMethod;
		enqueue(obj);
	}

	public void addDownloadTexture(string url, string filename, UITexture texture)
	{
		csDownloadObject obj = new csDownloadObject();
		obj.url = url;
		obj.filename = filename;
		obj.savePath = ResourcesLoadFromLocal.pathForDocumentsFile(filename);
		obj.version = -1;
		obj.uiTexture = texture;
		if (texture != null)
		{
			obj.width = texture.width;
			obj.height = texture.height;
		}
		enqueue(obj);
	}

	public void addDownloadStoryTexture(string url, string dir, string filename, int version, int width, int height, GameObject target, string callbackMethod)
	{
		csDownloadObject obj = new csDownloadObject();
		obj.url = url;
		obj.filename = filename;
		obj.savePath = ResourcesLoadFromLocal.pathForDocumentsFile(dir + filename);
		obj.version = version;
		obj.width = width;
		obj.height = height;
		obj.target = target;
		obj.callbackMethod = callbackMethod;
		enqueue(obj);
	}

	/// <summary>
	/// Drops the queued downloads of this file; one already running still finishes but reports
	/// nothing.
	/// </summary>
	public void stopDownloadTexture(string filename)
	{
		_queue.RemoveAll((x) => { return x.filename == filename; });
		if (_current != null && _current.filename == filename)
		{
			_current.target = null;
			_current.callbackMethod = null;
			_current.uiTexture = null;
		}
	}

	/// <summary>True while downloads are queued or running.</summary>
	public bool checkHaveDownloadCount()
	{
		return _current != null || _queue.Count > 0;
	}

	private void enqueue(csDownloadObject obj)
	{
		_queue.Add(obj);
		if (_worker == null)
		{
			_worker = StartCoroutine(work());
		}
	}

	private IEnumerator work()
	{
		while (_queue.Count > 0)
		{
			_current = _queue[0];
			_queue.RemoveAt(0);
			yield return StartCoroutine(download(_current));
			finish(_current);
			_current = null;
		}
		_worker = null;
	}

	private IEnumerator download(csDownloadObject obj)
	{
		string versionKey = kVERSION_KEY + obj.savePath;
		bool isCached = File.Exists(obj.savePath)
			&& (obj.version < 0 || PlayerPrefs.GetInt(versionKey, -1) == obj.version);

		byte[] bytes = null;
		if (isCached)
		{
			bytes = File.ReadAllBytes(obj.savePath);
		}
		else
		{
			while (bytes == null && !string.IsNullOrEmpty(obj.url))
			{
				WWW www = new WWW(obj.url);
				yield return www;
				if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
				{
					bytes = www.bytes;
					string dir = Path.GetDirectoryName(obj.savePath);
					if (!string.IsNullOrEmpty(dir))
					{
						Directory.CreateDirectory(dir);
					}
					File.WriteAllBytes(obj.savePath, bytes);
					if (obj.version >= 0)
					{
						PlayerPrefs.SetInt(versionKey, obj.version);
						PlayerPrefs.Save();
					}
				}
				else
				{
					Debug.Log("csDownloadManager: " + obj.url + " " + www.error);
					if (!IsRetryMode || obj.retryCount >= kRETRY_MAX)
					{
						break;
					}
					obj.retryCount++;
				}
			}
		}

		if (bytes != null && !IsDownloadOnly)
		{
			Texture2D tex = new Texture2D(Mathf.Max(obj.width, 2), Mathf.Max(obj.height, 2));
			if (tex.LoadImage(bytes))
			{
				obj.texture = tex;
			}
		}
	}

	private void finish(csDownloadObject obj)
	{
		if (obj.uiTexture != null && obj.texture != null)
		{
			obj.uiTexture.mainTexture = obj.texture;
		}
		if (obj.target != null && !string.IsNullOrEmpty(obj.callbackMethod))
		{
			obj.target.SendMessage(obj.callbackMethod, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
