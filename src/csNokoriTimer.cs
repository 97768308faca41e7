/*
 * Counts down a whole number of seconds by wall-clock time inside a WizUtils.Task coroutine. It
 * reports the remaining count through evUpdateTime and raises evFinished from the task's Finished
 * event. The constructor builds the task without running it. Start resets the count to the target
 * and runs the task, and Stop clears _playing and stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class csNokoriTimer
{
	#region public class.

	//終わった時のデリゲート.
	public delegate void Finished();
	public Finished evFinished;

	public delegate void UpdateSeconds(int s);
	public UpdateSeconds evUpdateTime;

	#endregion

	private int _targetS;
	private int _nowS;
	private WizUtils.Task _task;
	private bool _playing;
	private bool _ended;
	private double _time;

	#region public method.

	/// <summary>
	/// Constractor.
	/// </summary>
	public csNokoriTimer(int s)
	{
		this._targetS = s;


		// The task is run only by Start's call to _task.Start().
		this._task = new WizUtils.Task(Update(), false);
		this._task.Finished += (bool manual) => 
		{
			this._ended = true;
			if(this.evFinished != null)
			{
				this.evFinished();
			}
		};
	}

	/// <summary>
	/// デスコンストラクタ.
	/// </summary>
	~csNokoriTimer()
	{
		this._task.Stop();
		this._task = null;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		if(this._task != null)
		{
			// A completed run has used up its Update iterator, which cannot be restarted, so a
			// fresh iterator and task with the same Finished handler replace it.
			if(this._ended)
			{
				this._ended = false;
				this._task = new WizUtils.Task(Update(), false);
				this._task.Finished += (bool manual) => 
				{
					this._ended = true;
					if(this.evFinished != null)
					{
						this.evFinished();
					}
				};
			}
			this._nowS = this._targetS;
			this._playing = true;
			this._task.Start();
		}
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop()
	{
		this._playing = false;
		this._task.Stop();
	}

	#endregion

	#region private method.

	/// <summary>
	/// Updates the nokori seconds.
	/// </summary>
	/// <returns>The nokori seconds.</returns>
	private IEnumerator Update()
	{
		this._time = this.getNowTotalSeconds();
		while(this._nowS > 0)
		{
			if(this._playing)
			{
				if(this.evUpdateTime != null)
				{
					this.evUpdateTime(this._nowS);
				}

				// Only whole elapsed seconds are subtracted, and the leftover fraction stays in
				// _time. If 2.7 s passed, _nowS drops by 2 and _time advances 2, keeping 0.7 s for
				// the next pass. Each pass reports the count before subtracting, so a 3-second
				// timer reports 3 on its first two passes.
				double diff = this.getNowTotalSeconds() - this._time;
				int i_diff = (int)Math.Floor(diff);
				this._nowS -= i_diff;

				this._time += i_diff;
				yield return new WaitForSeconds(1f);
			}
		}

		// The loop exits right after the subtraction that reaches zero or below, so this reports
		// that final value, such as 0.
		if(this._playing)
		{
			if(this.evUpdateTime != null)
			{
				this.evUpdateTime(this._nowS);
			}
		}
	}

	/// <summary>
	/// Gets the now total seconds.
	/// </summary>
	/// <returns>The now total seconds.</returns>
	private double getNowTotalSeconds()
	{
		// Converts the current local time's ticks to seconds; only the difference between two
		// readings is used.
		TimeSpan now = new TimeSpan(DateTime.Now.Ticks);
		return now.TotalSeconds;
	}

	#endregion
}
