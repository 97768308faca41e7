using UnityEngine;
using System;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// One downloadable resource archive (a zip unpacked into the documents folder).
///
/// Server replies read here (inside the usual reply, under "res_data"):
/// - /apiResource/lastVersion:
///     "res_data": { "last_version_cnt": 2,
///                   "last_version": [ { "res_name": "xml", "res_version": "3", "file_size": 20480 }, ... ] }
///   (last_version[i] for i below last_version_cnt; res_version is text, compared as is;
///   file_size is the archive size in bytes)
/// - /apiResource/lastFiles (request "res_names" = names joined with ';'):
///     "res_data": { "files": { "xml": { "url": "/resource/xml_3.zip" }, ... } }
///   The url is a full "http://..." address, or a path starting with '/' on the game server
///   (C.URL_CURRENT). A GET of it answers the zip; a missing file answers 404.
///
/// The archive is saved as "&lt;res_name&gt;.zip" in the documents folder, unpacked there (entry
/// paths kept, e.g. "XML/t_string.zxt", "THUMB/img.zmg") and deleted.
/// Resource.log keeps one SaveString() line per archive: name, version, size and status,
/// separated by tabs.
/// </summary>
public class ResourceFile : MonoBehaviour
{
	/// <summary>
	/// In order of progress: the manager compares (int)Status.
	/// </summary>
	public enum ResourceStatus
	{
		Error404,
		Unknown,
		OutOfDate,
		AwaitingDownload,
		Downloading,
		AwaitingUnzip,
		Unzipping,
		UpToDate
	}

	public delegate void UnzipEvent();
	public event UnzipEvent evStartUnzip;
	public event UnzipEvent evFinishUnzip;

	private string _resName = string.Empty;
	private string _resVersion = string.Empty;
	private int _fileSize = 0;
	private string _url = string.Empty;
	private ResourceStatus _status = ResourceStatus.Unknown;
	private WWW _www = null;

	public string Res_name { get { return _resName; } }
	public string Res_version { get { return _resVersion; } }
	public int FileSize { get { return _fileSize; } }

	public ResourceStatus Status
	{
		get { return _status; }
		set { _status = value; }
	}

	public bool isEvStartUnzipNull()
	{
		return evStartUnzip == null;
	}

	public bool isEvFinishUnzipNull()
	{
		return evFinishUnzip == null;
	}

	/// <summary>
	/// Entry index of the lastVersion reply. isUpToDate marks it as already installed; otherwise
	/// its status is Unknown until compared with Resource.log.
	/// </summary>
	public void Init(JSONObject jso, int index, bool isUpToDate)
	{
		_resName = jsoUtil.jsoStringRead(jso, "res_data", "last_version", index, "res_name");
		_resVersion = jsoUtil.jsoStringRead(jso, "res_data", "last_version", index, "res_version");
		_fileSize = jsoUtil.jsoIntRead(jso, "res_data", "last_version", index, "file_size");
		_status = isUpToDate ? ResourceStatus.UpToDate : ResourceStatus.Unknown;
		gameObject.name = _resName;
	}

	/// <summary>
	/// A line of Resource.log, as written by SaveString.
	/// </summary>
	public void Init(string savedLine)
	{
		string[] items = savedLine.Split('\t');
		_resName = items[0];
		_resVersion = items.Length > 1 ? items[1] : string.Empty;
		_fileSize = items.Length > 2 ? csAssistFunc.ToInt(items[2]) : 0;
		if(items.Length > 3)
		{
			_status = (ResourceStatus)Enum.Parse(typeof(ResourceStatus), items[3]);
		}
		gameObject.name = _resName;
	}

	public string SaveString()
	{
		return _resName + "\t" + _resVersion + "\t" + _fileSize + "\t" + _status;
	}

	/// <summary>
	/// Takes this archive's address from the lastFiles reply.
	/// </summary>
	public void GetDownloadInfo(JSONObject jso, string resName)
	{
		_url = jsoUtil.jsoStringRead(jso, "res_data", "files", resName, "url");
		if(_url.StartsWith("/"))
		{
			_url = C.URL_CURRENT + _url;
		}
		_status = ResourceStatus.OutOfDate;
	}

	/// <summary>
	/// Starts (or restarts) the download. Status: Downloading, then AwaitingUnzip; a 404 gives
	/// Error404, any other failure OutOfDate so the manager starts it again.
	/// </summary>
	public void StartDownload()
	{
		StopAllCoroutines();
		if(_www != null)
		{
			_www.Dispose();
			_www = null;
		}
		_status = ResourceStatus.Downloading;
		StartCoroutine(download());
	}

	private IEnumerator download()
	{
		WWW www = new WWW(_url);
		_www = www;
		yield return www;

		if(string.IsNullOrEmpty(www.error) == false)
		{
			Debug.Log("ResourceFile download error " + _resName + " : " + www.error);
			_status = www.error.Contains("404") ? ResourceStatus.Error404 : ResourceStatus.OutOfDate;
		}
		else
		{
			string path = zipPath();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, www.bytes);
			_status = ResourceStatus.AwaitingUnzip;
		}

		_www = null;
		www.Dispose();
	}

	/// <summary>
	/// Unpacks the downloaded archive into the documents folder before it returns: Unzipping,
	/// then UpToDate. A broken archive gives Error404, which stops the whole update.
	/// </summary>
	public void StartUnzip()
	{
		_status = ResourceStatus.Unzipping;
		if(evStartUnzip != null)
		{
			evStartUnzip();
		}

		string path = zipPath();
		try
		{
			new FastZip().ExtractZip(path, Application.persistentDataPath, null);
			File.Delete(path);
			_status = ResourceStatus.UpToDate;
		}
		catch(Exception e)
		{
			Debug.Log("ResourceFile unzip error " + _resName + " : " + e.Message);
			_status = ResourceStatus.Error404;
		}

		if(evFinishUnzip != null)
		{
			evFinishUnzip();
		}
	}

	/// <summary>
	/// Download progress of this archive, 0 to 1.
	/// </summary>
	public float Progress()
	{
		if(_status == ResourceStatus.Downloading)
		{
			return _www != null ? _www.progress : 0f;
		}
		return (int)_status > (int)ResourceStatus.Downloading ? 1f : 0f;
	}

	/// <summary>
	/// Bytes of this archive downloaded so far.
	/// </summary>
	public float FinishDownloadSize()
	{
		return Progress() * _fileSize;
	}

	private string zipPath()
	{
		return ResourcesLoadFromLocal.pathForDocumentsFile(_resName + ".zip");
	}
}
