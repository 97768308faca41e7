using UnityEngine;

/// <summary>
/// The daily login gacha as offered on the story map (star crystal visuals); the same daily draw as csThiefGachaLoginPopop.
/// </summary>
public class csThiefStarLoginPopop : csThiefGachaLoginPopop
{
	private static csThiefStarLoginPopop _current;

	/// <summary>True while this popup is open.</summary>
	public static new bool IsActive { get { return _current != null; } }

	public static new csThiefStarLoginPopop showPopup()
	{
		csThiefStarLoginPopop popup = csAssistFunc.LoadTargetProjectPrefab<csThiefStarLoginPopop>(C.MAINROOT(), "Common", "ThiefStarLoginPopup");
		popup.Init();
		_current = popup;
		popup.PlayGacha();
		return popup;
	}
}
