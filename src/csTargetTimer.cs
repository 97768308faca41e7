/*
 * Counts down to a fixed DateTime on a coroutine-driven Task. It passes the remaining time as an
 * hours:minutes:seconds string to evUpdateTimeStr about once a second, then raises evFinished once
 * the device clock passes the target. The Task is created unstarted, so Start must be called,
 * ideally after the handlers are attached.
 */
using UnityEngine;
using System;
using System.Collections;
using TorrinexUtils;

public class csTargetTimer
{
    public delegate void UpdateTimeStr(string str);
    public UpdateTimeStr evUpdateTimeStr;

    public delegate void Finished();
    public Finished evFinished;

    DateTime _target;
    Task _task;

    public csTargetTimer(DateTime dt)
    {
        _target = dt;

        _task = new Task(Update(), false);
        // The body raises evFinished on its own when it completes, so this handler only covers
        // manual stops.
        _task.Finished += delegate(bool manual)
        {
            if (manual && evFinished != null)
            {
                evFinished();
            }
        };
    }

    /// <summary>
    /// Runs on garbage collection and stops the task if it is still running.
    /// </summary>
    ~csTargetTimer()
    {
        _task.Stop();
        _task = null;
    }

    public void Start()
    {
        if (_task != null)
        {
            _task.Start();
        }
    }

    /// <summary>
    /// Loops while the target is not earlier than csTimeChecker's device date. After the loop it
    /// sends one last string, with now clamped to the target so it reads 00:00:00, then raises
    /// evFinished.
    /// </summary>
    IEnumerator Update()
    {
        while (_target >= csTimeChecker.getInstance.getDeviceDate())
        {
            TimeSpan span = _target - csTimeChecker.getInstance.getDeviceDate();

            if (evUpdateTimeStr != null)
            {
                evUpdateTimeStr(convertRemainingTime(span));
            }

            yield return new WaitForSeconds(1);
        }
        if (evUpdateTimeStr != null)
        {
            DateTime now = csTimeChecker.getInstance.getDeviceDate();
            if (_target < now)
            {
                now = _target;
            }
            TimeSpan span = _target - now;

            if (evUpdateTimeStr != null)
            {
                evUpdateTimeStr(convertRemainingTime(span));
            }
        }
        if (evFinished != null)
        {
            evFinished();
        }
    }
    string convertRemainingTime(System.TimeSpan span)
    {
        if (span.Ticks < 0)
        {
            return "00:00:00";
        }
        // Days fold into hours, so spans over a day stay correct: 1 day, 2 hours, 3 minutes and 4
        // seconds becomes 26:03:04.
        return (span.Days * 24 + span.Hours).ToString("D2") + ":" + span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
    }
}
