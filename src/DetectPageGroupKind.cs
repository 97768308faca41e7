using UnityEngine;

/// <summary>
/// Group a detect file is listed under.
/// </summary>
public enum DetectPageGroupKind
{
	Invalid,
	Tutorial,
	Prologue,
	Main,
	Sub,
	CommingSoon,
}
