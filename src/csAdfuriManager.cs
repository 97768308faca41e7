/*
 * Wraps a movie-reward ad utility as a singleton: it finds or takes the utility and registers this
 * GameObject as its callback target. It reports readiness and starts playback. MovieRewardCallback
 * records each status code the utility sends, and only the ad-close status calls the callback
 * stored by playMovie. For two project values the object destroys itself in Awake.
 */
using UnityEngine;
using System.Collections;

public class csAdfuriManager : SingletonMonoBehaviour<csAdfuriManager>
{
	[SerializeField]
	private AdfurikunMovieRewardUtility	au;

	private AdfurikunMovieRewardUtility.ADF_MovieStatus	state;

	public delegate void ReadyFinished(bool isSuccess);
	private ReadyFinished evPlayFinished;		//Mana再生完了

	//////////////////////////////////////////////////

	private void Awake()
	{
		// Under the DETECT2 and SUMATORI project settings the manager removes itself, so it is
		// active only for other projects.
		if (C.kPROJECT == C.PROJECT.DETECT2)
		{
			Destroy(this.gameObject);
			return;
		}
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
		{
			Destroy(this.gameObject);
			return;
		}

	}

	// Use this for initialization
	void Start()
	{
		if (au == null)
		{
			au = FindObjectOfType<AdfurikunMovieRewardUtility>();
		}

		if (au != null)
		{
			au.setMovieRewardSrcObject(gameObject);				// Callback先のGameObjectをセット
		}
	}

	/// <summary>
	/// Adfuriの準備が出来呪えたかのフラグを取得
	/// </summary>
	public bool IsReadyMovie
	{
		get
		{
			if (au != null)
			{
				return au.isPreparedMovieReward();			// 準備できているか確認
			}

			return false;
		}
	}

	/// <summary>
	/// Mana再生（終了したか通知欲しいとき）
	/// </summary>

	public void playMovie(ReadyFinished ev)
	{
		evPlayFinished = ev;
		PlayAdMovie();
	}

	// 再生
	public void	PlayAdMovie()
	{
		if (au != null)
		{
			au.playMovieReward();
		}
	}

	/// <summary>
	/// The first argument is cast straight to ADF_MovieStatus. Only AdClose calls the stored
	/// callback, and always with true. The callback is not cleared afterward, so a later close
	/// calls it again.
	/// </summary>
	private void MovieRewardCallback(ArrayList vars)				// 動画リワードで動画が再生可能かどうかのコールバックを受け取る
	{
		int  	code  = (int)vars[0];								// ↓以下は、.setMovieRewardParam(〜)で指定した通りの値が返ってきます
		string	appID = (string)vars[1];							// 動画が再生可能か判定したアプリID
		string	adnwId = (string)vars[2];							// 動画が再生可能か判定した広告ネットワークID

		state = (AdfurikunMovieRewardUtility.ADF_MovieStatus)code;
		switch (state)
		{
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PrepareSuccess:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.StartPlaying:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FinishedPlaying:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FailedPlaying:
			break;
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.AdClose:
			if (evPlayFinished != null)
			{
				evPlayFinished(true);
			}
			break;
		}
	}

}
