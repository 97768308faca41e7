using UnityEngine;

/// <summary>
/// Button layout of a popup.
/// </summary>
public enum ePOPUP_TYPE
{
	OK,
	YESNO,
	OK_WITHOUT_CLOSE,
}
