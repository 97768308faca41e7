using UnityEngine;

/// <summary>
/// Reward video offered after a side story: the video plays at once, and the close button
/// (shown once it has played) removes the popup and reports whether it was watched.
/// </summary>
public class csWatchMoviePopup : csPopupComponentBase
{
	[SerializeField]
	private GameObject _objBtnClose;
	[SerializeField]
	private UILabel _labelMessage;

	private csAdfuriManager.ReadyFinished _evFinished;
	private bool _isWatched;

	public static csWatchMoviePopup show(csAdfuriManager.ReadyFinished evFinished)
	{
		csWatchMoviePopup popup = csAssistFunc.LoadTargetProjectPrefab<csWatchMoviePopup>(C.MAINROOT(), "Story", "WatchMoviePopup");
		popup._evFinished = evFinished;
		popup.playMovie();
		return popup;
	}

	private void playMovie()
	{
		_objBtnClose.SetActive(false);
		csAdfuriManager admgr = SingletonMonoBehaviour<csAdfuriManager>.ShareInstance<csAdfuriManager>();
		admgr.playMovie(this.evMovieFinished);
	}

	private void evMovieFinished(bool isSuccess)
	{
		_isWatched = isSuccess;
		_labelMessage.text = csGameManager.GetString(isSuccess ? "ST000011" : "ST000017");
		_objBtnClose.SetActive(true);
	}

	public void OnClose()
	{
		if (_evFinished != null)
		{
			_evFinished(_isWatched);
		}
		Destroy(this.gameObject);
	}
}
