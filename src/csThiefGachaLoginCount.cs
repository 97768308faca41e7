using UnityEngine;

/// <summary>
/// The daily login gacha: one draw per day. The day of the last draw is kept (yyyyMMdd) under an
/// encoded PlayerPrefs key.
/// </summary>
public static class csThiefGachaLoginCount
{
	private static string Key { get { return csAssistFunc.EncriptString("kuserkeythieflogingacha"); } }

	private static string Today()
	{
		System.DateTime today = csTimeChecker.getInstance.getDeviceDate();
		return today.Year.ToString("0000") + today.Month.ToString("00") + today.Day.ToString("00");
	}

	/// <summary>True while today's draw has not been made.</summary>
	public static bool IsNeedLoginGacha()
	{
		return PlayerPrefs.GetString(Key, string.Empty) != Today();
	}

	/// <summary>Records today's draw.</summary>
	public static void SetDoneToday()
	{
		PlayerPrefs.SetString(Key, Today());
		PlayerPrefs.Save();
	}
}
