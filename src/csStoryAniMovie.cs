/*
 * Plays a movie through a MediaPlayerBehavior added in Awake and raises evFinishPlay when playback
 * ends or no file name is given. playMovie must run as a coroutine: it ignores calls while
 * playing, waits one second, stops the BGM, starts the player and hooks its callbacks. On finish
 * readThisVideoFlag is stored under the filename key, and a touch shows a dialog only for files
 * already stored that way.
 */
using UnityEngine;
using System.Collections;

public class csStoryAniMovie : MonoBehaviour 
{
	// Delegate
	public delegate void FinishedPlayMovie();
	
	public event FinishedPlayMovie evFinishPlay;

	const int notReadThisVideoFlag = 0;
	const int readThisVideoFlag = 1;

	bool isPlaying = false;

	public string filename;

	MediaPlayerBehavior mediaPlayer;

	void Awake()
	{
		mediaPlayer = this.gameObject.AddComponent<MediaPlayerBehavior>();
	}

	public IEnumerator playMovie( string filename ) 
	{
		if (isPlaying == true) {
			yield break;
		}

		if (filename == "" || filename == null) {
			if( this.evFinishPlay != null )
			{
				this.evFinishPlay();
			}
			yield break;
		}

		isPlaying = true;

		this.filename = filename;

		yield return new WaitForSeconds( 1.0f );

		C.GM().SoundMgr.StopBGM(false);
		mediaPlayer.Initialize(filename);
		// Handlers from an earlier play are removed before they are added again.
		mediaPlayer.OnVideoFinish -= OnVideoFinish;
		mediaPlayer.OnVideoTouch -= OnVideoTouch;
		mediaPlayer.OnVideoFinish += OnVideoFinish;
		mediaPlayer.OnVideoTouch += OnVideoTouch;
	}

	IEnumerator MoveNextScene( float val )
	{
		yield return new WaitForSeconds (val);

		isPlaying = false;

		if( this.evFinishPlay != null )
		{
			this.evFinishPlay();
		}
	}

	void OnVideoFinish(MediaPlayerBehavior mp, string aPath)
	{
		mp.Release();

		PlayerPrefs.SetInt(filename, readThisVideoFlag);
		PlayerPrefs.Save();
		// isPlaying is reset only through MoveNextScene, so a movie that never finishes blocks
		// later playMovie calls.
		StartCoroutine(MoveNextScene(0f));
	}
	
	void OnVideoTouch(MediaPlayerBehavior mp)
	{
		int flag = PlayerPrefs.GetInt(filename, notReadThisVideoFlag);
		if (flag == readThisVideoFlag) {
			mp.ShowDialog(
					csGameManager.GetString("CM000158"),
					csGameManager.GetString("CM000159"),
					csGameManager.GetString("CM000160"),
					csGameManager.GetString("CM000161"));
		}
	}
}
