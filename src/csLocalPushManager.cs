// Stand-in for an outside service: the device's local notifications; the schedule is only kept.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local notifications. Register replaces the scheduled ones with a "tickets full" notice at the
/// full recovery time, when push is on. The device has no notification centre here, so the
/// schedule is only kept in Scheduled.
/// </summary>
public static class csLocalPushManager
{
	public class Notice
	{
		public DateTime fireDate;
		public string kind;
	}

	public static List<Notice> Scheduled = new List<Notice>();

	public static void Register()
	{
		Scheduled.Clear();
		csGameManager gm = C.GM();
		if (gm == null || !gm.GameInfo.Push)
		{
			return;
		}
		string fullTime = gm.GameInfo.StatusInfo.FullHPRecoveryDateTime;
		if (string.IsNullOrEmpty(fullTime))
		{
			return;
		}
		DateTime fire = csTimeChecker.getInstance.getDateTimeFromStr(fullTime);
		if (fire <= csTimeChecker.getInstance.getDeviceDate())
		{
			return;
		}
		Notice notice = new Notice();
		notice.fireDate = fire;
		notice.kind = "hp_full";
		Scheduled.Add(notice);
	}
}
