/*
 * Wraps iTween calls in short forms. Every PlayWithHashTable overload fills in the values it
 * leaves out (no name, delay 0, loop type none, no completion) and hands off to playValue.
 * playValue builds one value tween that sends the current float to the sender's onUpdate method.
 * The transform helpers build a hash for one iTween move, rotate or scale, and Stop ends tweens in
 * the whole scene or on one object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Short forms of the iTween calls the game makes. PlayWithHashTable runs a value tween on the
/// sender, which gets the value (float) through its onUpdate method; onComplete is sent to the
/// receiver at the end.
/// </summary>
public static class iTweenManager
{
	//==============================================================================
	// value tweens
	//==============================================================================
	public static void PlayWithHashTable(float start, float end, float time, float delay, string onUpdate, string easeType, iTween.LoopType loopType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		// Same as the named form but without a name, so the tween cannot be stopped by name.
		playValue(null, start, end, time, delay, onUpdate, easeType, loopType, sender, onComplete, onReceiver);
	}

	public static void PlayWithHashTable(string name, float start, float end, float time, float delay, string onUpdate, string easeType, iTween.LoopType loopType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		playValue(name, start, end, time, delay, onUpdate, easeType, loopType, sender, onComplete, onReceiver);
	}

	public static void PlayWithHashTable(float start, float end, float time, float delay, string onUpdate, string easeType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		// For example, (0, 1, 0.5f, 0.2f, "OnVal", "linear", go, "Done", null) waits 0.2 s, tweens
		// 0 to 1 over 0.5 s with no loop, and sends Done to go.
		playValue(null, start, end, time, delay, onUpdate, easeType, iTween.LoopType.none, sender, onComplete, onReceiver);
	}

	public static void PlayWithHashTable(float start, float end, float time, float delay, string onUpdate, string easeType, GameObject sender)
	{
		playValue(null, start, end, time, delay, onUpdate, easeType, iTween.LoopType.none, sender, null, null);
	}

	public static void PlayWithHashTable(float start, float end, float time, string onUpdate, string easeType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		playValue(null, start, end, time, 0f, onUpdate, easeType, iTween.LoopType.none, sender, onComplete, onReceiver);
	}

	public static void PlayWithHashTable(float start, float end, float time, string onUpdate, string easeType, GameObject sender)
	{
		// The shortest form: no delay, no loop and no completion message, only updates to onUpdate
		// on the sender.
		playValue(null, start, end, time, 0f, onUpdate, easeType, iTween.LoopType.none, sender, null, null);
	}

	public static void PlayWithHashTable(string name, float start, float end, float time, string onUpdate, string easeType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		playValue(name, start, end, time, 0f, onUpdate, easeType, iTween.LoopType.none, sender, onComplete, onReceiver);
	}

	public static void PlayWithHashTable(string name, float start, float end, float time, string onUpdate, string easeType, GameObject sender)
	{
		playValue(name, start, end, time, 0f, onUpdate, easeType, iTween.LoopType.none, sender, null, null);
	}

	/// <summary>
	/// This is the single builder all value tweens go through, so a change here affects every
	/// overload.
	/// </summary>
	private static void playValue(string name, float start, float end, float time, float delay, string onUpdate, string easeType, iTween.LoopType loopType, GameObject sender, string onComplete, GameObject onReceiver)
	{
		Hashtable hash = iTween.Hash(
			"from", start,
			"to", end,
			"time", time,
			"delay", delay,
			"easetype", easeType,
			"looptype", loopType,
			"onupdate", onUpdate,
			"onupdatetarget", sender
		);
		// The name is added only when one is given. An empty string therefore behaves the same as
		// null.
		if(!string.IsNullOrEmpty(name))
		{
			hash["name"] = name;
		}
		if(!string.IsNullOrEmpty(onComplete))
		{
			hash["oncomplete"] = onComplete;
			// With no receiver, the completion message goes to the sender.
			hash["oncompletetarget"] = (onReceiver != null) ? onReceiver : sender;
		}
		// The tween runs on the sender, so Stop(sender) also stops it.
		iTween.ValueTo(sender, hash);
	}

	//==============================================================================
	// transform tweens
	//==============================================================================
	public static void MoveAddY(float y, float time, GameObject target, string easeType)
	{
		MoveAddY(y, time, 0f, target, easeType);
	}

	public static void MoveAddY(float y, float time, float delay, GameObject target, string easeType)
	{
		// MoveAdd moves by y relative to where the object is when the tween starts, not to an
		// absolute y.
		iTween.MoveAdd(target, iTween.Hash("y", y, "time", time, "delay", delay, "easetype", easeType));
	}

	public static void MoveAddZ(float z, float time, GameObject target, string easeType)
	{
		iTween.MoveAdd(target, iTween.Hash("z", z, "time", time, "easetype", easeType));
	}

	public static void MoveToX(float x, float time, GameObject target, string easeType, string onComplete, GameObject onReceiver)
	{
		// MoveTo goes to an absolute x. Unlike the value tweens, oncompletetarget is not replaced
		// with the target when onReceiver is null.
		iTween.MoveTo(target, iTween.Hash("x", x, "time", time, "easetype", easeType, "oncomplete", onComplete, "oncompletetarget", onReceiver));
	}

	public static void MoveToXY(float x, float y, float time, float delay, GameObject target, string easeType)
	{
		iTween.MoveTo(target, iTween.Hash("x", x, "y", y, "time", time, "delay", delay, "easetype", easeType));
	}

	public static void RotateToZ(float z, float time, GameObject target)
	{
		// No ease type is given, so iTween's default ease applies.
		iTween.RotateTo(target, iTween.Hash("z", z, "time", time));
	}

	public static void ScaleTo(float x, float y, float time, string easeType, GameObject target, string onComplete, GameObject onReceiver)
	{
		// Only x and y are given, so the z scale is left as it is.
		iTween.ScaleTo(target, iTween.Hash("x", x, "y", y, "time", time, "easetype", easeType, "oncomplete", onComplete, "oncompletetarget", onReceiver));
	}

	//==============================================================================
	// stop
	//==============================================================================
	public static void Stop()
	{
		// Stops every iTween in the scene, including tweens started by other callers.
		iTween.Stop();
	}

	public static void Stop(GameObject target)
	{
		// Stops only the tweens running on target.
		iTween.Stop(target);
	}
}
