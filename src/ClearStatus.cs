using UnityEngine;

/// <summary>
/// Play state of a money season, stage or scene.
/// </summary>
public enum ClearStatus
{
	None,
	NoPlay,
	Clear,
}
