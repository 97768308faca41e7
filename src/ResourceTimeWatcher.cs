/*
 * Measures an interval by Time.time between StartWatch and EndWatch, and keeps a separate Seconds
 * total that callers add to and clear.
 */
using UnityEngine;

public class ResourceTimeWatcher 
{
    const float kINVALID_TIME = -1;

    private float _seconds;
    private float _startTime = kINVALID_TIME;
    private float _endTime = kINVALID_TIME;

    public ResourceTimeWatcher()
    {
    }

    public float Seconds
    {
        get { return _seconds; }
        set { _seconds = value; }
    }
    public void InitializeSeconds()
    {
        _seconds = 0;
    }

	public float StartWatch() 
    {
		_startTime = Time.time;
		return _startTime;
	}

	public float EndWatch() 
    {
		_endTime = Time.time;
		// Ending without a prior start gives an elapsed time of zero.
		if( _startTime == kINVALID_TIME ) {
			_startTime = _endTime;
		}
		return GetElapsedTime();	
	}

	public float GetElapsedTime()
	{
		// An end older than the last start, as after a new StartWatch, reads as zero.
		if( _endTime < _startTime ) {
			return 0f;
		}
		return _endTime - _startTime;
	}
}
