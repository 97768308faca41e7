/*
 * Static logging helpers that fill in placeholders and then, only when C.IsShowMyDebugLog is set,
 * write to the Unity console and append the line to a static history string. LogFotmatOld uses @0,
 * @1…, LogFotmatOverTen uses @00, @01…, and LogFotmat fills each @@ with the next argument in
 * turn. The timer methods share two static timestamps: TimerStart sets both, TimerCheck reports
 * and resets the per-step one, and TimerEnd reports the total since start.
 */
using UnityEngine;

public class MyDebug
{
	private static float checkTimer;
	private static float checkUnitTimer;
	
	private static string _debugHistory = string.Empty;

    public static string getDebugHistoryString() 
    {
        return _debugHistory; 
    }
		
    public static void clearDebugHistoryString() 
    {
        _debugHistory = string.Empty; 
    }
	
	public static void LogFotmatOld(string format, params object[] args)
	{
		// ローカルモードの場合のみ
		for (int i=0; i<args.Length; i++){
			// Substitution runs even when logging is off. Keys are tried from @0 upward, so with
			// eleven arguments "@10" is matched by "@1" first and becomes args[1] followed by "0".
			format = format.Replace("@"+i.ToString(), args[i].ToString());
		}
		if (C.IsShowMyDebugLog)
		{
			Debug.Log(format);
			addDebugHistory(format+"\n");	
		}
	}

	public static void LogFotmatOverTen(string format, params object[] args)
	{
		for (int i=0; i<args.Length; i++){
			format = format.Replace("@"+i.ToString("00"), args[i].ToString());
		}
		if (C.IsShowMyDebugLog)
		{
			Debug.Log(format);
			addDebugHistory(format+"\n");	
		}
	}

	public static void Log(object message)
	{
		// ローカルモードの場合のみ
		if (C.IsShowMyDebugLog)
		{
			Debug.Log(message);			
			addDebugHistory(message + "\n");
		}
	}
	
	// @@で置き換える
	public static void LogFotmat(string format, params object[] args)
	{
		// Each pass rebuilds the string and searches again from the start. An argument whose text
		// contains "@@" is therefore filled by the next argument, and more "@@" than arguments
		// throws IndexOutOfRangeException.
		int fIndex = format.IndexOf("@@");
		int count = 0;
		while (fIndex >= 0)
		{
			string f1 = format.Substring(0, fIndex);
			string f2 = format.Substring(fIndex+2, format.Length-(fIndex+2));
			format = f1 + args[count] + f2;
			count++;
			fIndex = format.IndexOf("@@");
		}
		if (C.IsShowMyDebugLog)
		{
			Debug.Log(format);
			addDebugHistory(format+"\n");	
		}
	}

	static string timerName = string.Empty;
	public static void TimerStart(string message) 
	{		
		if (C.IsShowMyDebugLog)
		{
			timerName = message;
			Debug.Log("Timer start : " + timerName);
			checkTimer = Time.time;
			checkUnitTimer = checkTimer;
		}
	}

	public static void TimerCheck(string message) 
	{
		if (C.IsShowMyDebugLog)
		{
			Debug.Log("Timer check (" + (Time.time-checkUnitTimer) + ") : " + message);
			checkUnitTimer = Time.time;
		}
	}

	public static void TimerEnd() 
	{
		if (C.IsShowMyDebugLog)
		{
			Debug.Log("Timer end (" + (Time.time-checkTimer) + ") : " + timerName);
		}
	}

	/// <summary>
	/// Reads the per-step timer whether or not logging is enabled.
	/// </summary>
	public static float TimerCheckTime() 
	{
		return (Time.time-checkUnitTimer);
	}

    private static void addDebugHistory(string str)
	{		
		_debugHistory += str;
		// Once the history passes 9,000,000 characters, the oldest 1,000,000 are dropped, leaving
		// about 8,000,000.
		if (_debugHistory.Length > 9000000)
		{
			_debugHistory = _debugHistory.Substring(1000000);
		}
	}
}
