// Stands in for Adfurikun's AdfurikunMovieRewardUtility (rewarded video ads): a video is always ready; playing it reports start, finish and close on later frames.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour, IStandInBusy
{
	public enum ADF_MovieStatus { NotPrepared, PrepareSuccess, StartPlaying, FinishedPlaying, FailedPlaying, AdClose }

	GameObject _srcObject;
	readonly Queue<ADF_MovieStatus> _pending = new Queue<ADF_MovieStatus>();

	/// <summary>The object whose MovieRewardCallback(ArrayList) gets the video's state changes.</summary>
	public void setMovieRewardSrcObject(GameObject obj)
	{
		_srcObject = obj;
	}

	public bool isPreparedMovieReward()
	{
		return _pending.Count == 0;
	}

	/// <summary>"Plays" the video: one state a frame, start, finished (watched to the end), closed.</summary>
	public void playMovieReward()
	{
		_pending.Enqueue(ADF_MovieStatus.StartPlaying);
		_pending.Enqueue(ADF_MovieStatus.FinishedPlaying);
		_pending.Enqueue(ADF_MovieStatus.AdClose);
	}

	public bool IsBusy { get { return _pending.Count > 0; } }

	void Update()
	{
		if (_pending.Count == 0) return;
		ADF_MovieStatus state = _pending.Dequeue();
		if (_srcObject == null) return;
		ArrayList vars = new ArrayList();
		vars.Add((int)state);
		vars.Add(string.Empty);
		vars.Add(string.Empty);
		_srcObject.SendMessage("MovieRewardCallback", vars, SendMessageOptions.DontRequireReceiver);
	}
}
