using UnityEngine;

/// <summary>
/// Progress of a detect stage.
/// </summary>
public enum DetectClearStatus
{
	Lock,
	Unread,
	Reading,
	Unsolving,
	Clear,
}
