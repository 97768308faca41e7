// Stands in for the MediaPlayerBehavior video player: a video started with Initialize "plays" for two frames and then reports its end.
using UnityEngine;

public class MediaPlayerBehavior : MonoBehaviour, IStandInBusy
{
	public delegate void VideoFinish(MediaPlayerBehavior mp, string path);
	public delegate void VideoTouch(MediaPlayerBehavior mp);

	public event VideoFinish OnVideoFinish;
	public event VideoTouch OnVideoTouch;

	string _path;
	int _framesLeft;

	public void Initialize(string path)
	{
		_path = path;
		_framesLeft = 2;
	}

	public void Release()
	{
		_framesLeft = 0;
		_path = null;
	}

	/// <summary>The player's dialog over the video; nothing is shown here.</summary>
	public void ShowDialog(string title, string message, string ok, string cancel)
	{
	}

	public bool IsBusy { get { return _framesLeft > 0; } }

	void Update()
	{
		if (_framesLeft <= 0) return;
		_framesLeft--;
		if (_framesLeft > 0) return;
		if (OnVideoFinish != null) OnVideoFinish(this, _path);
	}
}
