using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the legacy Animation on this object and reports its start and end through OnBegin and
/// OnFinished. The clip plays by itself when the object is enabled (the intro and outro prefabs),
/// or on Play.
/// </summary>
public class csAnimationController : MonoBehaviour
{
	public Action OnBegin;
	public Action OnFinished;

	private int _playId = 0;

	protected virtual void OnEnable()
	{
		StartCoroutine(watchAnimation(++_playId));
	}

	/// <summary>
	/// Plays the named clip (the default clip when empty), backwards when isReverse is set.
	/// </summary>
	public void Play(bool isReverse, string clipName)
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			string name = clipName;
			if (string.IsNullOrEmpty(name) && anim.clip != null)
			{
				name = anim.clip.name;
			}
			if (!string.IsNullOrEmpty(name) && anim[name] != null)
			{
				AnimationState state = anim[name];
				state.speed = isReverse ? -1f : 1f;
				state.time = isReverse ? state.length : 0f;
				anim.Play(name);
			}
			else
			{
				anim.Play();
			}
		}
		StartCoroutine(watchAnimation(++_playId));
	}

	/// <summary>
	/// Waits a frame so the creator can set the callbacks, then reports the start, waits while the
	/// clip plays and reports the end. A later Play replaces this watch.
	/// </summary>
	private IEnumerator watchAnimation(int playId)
	{
		yield return null;
		if (playId != _playId)
		{
			yield break;
		}
		if (OnBegin != null)
		{
			OnBegin();
		}
		Animation anim = GetComponent<Animation>();
		while (anim != null && anim.isPlaying)
		{
			yield return null;
		}
		if (playId != _playId)
		{
			yield break;
		}
		if (OnFinished != null)
		{
			OnFinished();
		}
	}
}
