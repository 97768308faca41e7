using UnityEngine;

/// <summary>
/// The thief edition's option popups, built on the shared mutable option popup: the map's (sound,
/// push, name registration) and the story menu's (sound, auto play, vibration, skip).
/// </summary>
public static class csThiefOptionPopup
{
	private const int kITEMS_MAP = 1 | 2 | 32 | 128;
	private const int kITEMS_STORY = 1 | 2 | 8 | 16 | 64;

	public static csMutableOptionPopup GetPopupWithTitle(string title)
	{
		return csMutableOptionPopup.GetPopupWithType(title, kITEMS_MAP);
	}

	public static csMutableOptionPopup GetPopup3WithTitle(string title)
	{
		return csMutableOptionPopup.GetPopupWithType(title, kITEMS_STORY);
	}
}
