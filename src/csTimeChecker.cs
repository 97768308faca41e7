using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Game clock: the last server time plus the time elapsed on the engine's clock since it arrived.
/// Before any server time is known the device clock is used.
/// </summary>
public class csTimeChecker
{
	public const string kDATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

	static readonly string[] kPARSE_FORMATS =
	{
		"yyyy/MM/dd HH:mm:ss",
		"yyyy-MM-dd HH:mm:ss",
		"yyyy/MM/dd H:mm:ss",
		"yyyy/MM/dd HH:mm",
		"yyyy/MM/dd",
		"yyyy-MM-dd",
	};

	private static csTimeChecker _instance;

	public static csTimeChecker getInstance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new csTimeChecker();
			}
			return _instance;
		}
	}

	private bool _isSetServerTime = false;
	private DateTime _serverTime;
	private float _setRealtime;

	/// <summary>
	/// Stores the server time ("yyyy/MM/dd HH:mm:ss"); an empty or unreadable value is ignored.
	/// </summary>
	public void setServerTime(string serverTime)
	{
		DateTime dt;
		if(tryParse(serverTime, out dt) == false)
		{
			return;
		}
		_serverTime = dt;
		_setRealtime = Time.realtimeSinceStartup;
		_isSetServerTime = true;
	}

	public DateTime getDeviceDate()
	{
		if(!_isSetServerTime)
		{
			return DateTime.Now;
		}
		return _serverTime.AddSeconds(Time.realtimeSinceStartup - _setRealtime);
	}

	/// <summary>
	/// An empty or unreadable string gives DateTime.MinValue.
	/// </summary>
	public DateTime getDateTimeFromStr(string str)
	{
		DateTime dt;
		if(tryParse(str, out dt))
		{
			return dt;
		}
		return DateTime.MinValue;
	}

	public static string ConvertDateTimeToStr(DateTime dt)
	{
		return dt.ToString(kDATE_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// True while the target time is still ahead. timeStr gets the remaining time as "H:mm:ss"
	/// (or "mm:ss" under an hour), secondsLeft the whole seconds left; both are empty/0 once the
	/// time has passed or when the target is empty.
	/// </summary>
	public bool getTimeLeft(string targetTime, out string timeStr, out long secondsLeft)
	{
		timeStr = string.Empty;
		secondsLeft = 0L;

		DateTime target;
		if(tryParse(targetTime, out target) == false)
		{
			return false;
		}

		TimeSpan span = target - getDeviceDate();
		if(span.TotalSeconds <= 0)
		{
			return false;
		}

		secondsLeft = (long)Math.Ceiling(span.TotalSeconds);
		long h = secondsLeft / 3600;
		long m = (secondsLeft % 3600) / 60;
		long s = secondsLeft % 60;
		if(h > 0)
		{
			timeStr = string.Format("{0}:{1:00}:{2:00}", h, m, s);
		}
		else
		{
			timeStr = string.Format("{0:00}:{1:00}", m, s);
		}
		return true;
	}

	/// <summary>
	/// How far the span before the target time has gone by, from 0 (the whole span is left) to 1
	/// (the target time is reached or empty).
	/// </summary>
	public float getTimeLeft(string targetTime, long spanSeconds)
	{
		string timeStr;
		long left;
		if(getTimeLeft(targetTime, out timeStr, out left) == false || spanSeconds <= 0)
		{
			return 1f;
		}
		return Mathf.Clamp01(1f - (float)left / (float)spanSeconds);
	}

	private bool tryParse(string str, out DateTime dt)
	{
		dt = DateTime.MinValue;
		if(string.IsNullOrEmpty(str))
		{
			return false;
		}
		return DateTime.TryParseExact(str.Trim(), kPARSE_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
	}
}
