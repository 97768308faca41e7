using UnityEngine;

/// <summary>
/// One queued image download of csDownloadManager. The callback receives it; texture is null when
/// the download failed.
/// </summary>
public class csDownloadObject
{
	public string url;
	public string filename;
	public string savePath;
	public int version;
	public int width;
	public int height;
	public GameObject target;
	public string callbackMethod;
	public UITexture uiTexture;
	public int retryCount;

	public Texture texture;
}
