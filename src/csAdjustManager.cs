// Stand-in for an outside service: the marketing event tracker SDK (Adjust); events are only kept and logged.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marketing event tracker (Adjust). There is no tracker SDK here: events are kept in EventLog
/// (screen, event, value) and written to the log.
/// </summary>
public class csAdjustManager : SingletonMonoBehaviour<csAdjustManager>
{
	public enum EventTapName
	{
		yes,
		no,
		ok,
		close,
		buy,
	}

	public List<string> EventLog = new List<string>();

	public void addEventAtButtonTap(string screen, EventTapName tapName, string value = "")
	{
		record("tap", screen, tapName.ToString(), value);
	}

	public void addEventAtDisplayName(string screen, string text)
	{
		record("display", screen, text, string.Empty);
	}

	public void addEventPurchase(string price, string itemId, string coinName, string payId)
	{
		record("purchase", itemId, coinName, price + " " + payId);
	}

	private void record(string kind, string screen, string name, string value)
	{
		string line = kind + "\t" + screen + "\t" + name + "\t" + value;
		EventLog.Add(line);
		MyDebug.Log("Adjust " + line);
	}
}
