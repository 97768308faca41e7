// Stand-in for an outside service: the analytics SDK (Google Analytics); hits are only kept and logged.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics (Google Analytics). There is no analytics SDK here: hits are kept in Hits and
/// written to the log.
/// </summary>
public static class GAManager
{
	public static List<string> Hits = new List<string>();

	private static string _userId = string.Empty;

	public static string UserId { get { return _userId; } }

	public static void SendEvent(string category, string action, string label)
	{
		record("event\t" + category + "\t" + action + "\t" + label);
	}

	public static void sendScreen(string screenName)
	{
		record("screen\t" + screenName);
	}

	public static void SendUserId(string userId)
	{
		_userId = userId;
		record("user\t" + userId);
	}

	private static void record(string hit)
	{
		Hits.Add(hit);
		MyDebug.Log("GA " + hit);
	}
}
