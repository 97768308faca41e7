using UnityEngine;

/// <summary>
/// Progress of a detect file. The names go into sprite names.
/// </summary>
public enum DetectFileStatus
{
	CommingSoon,
	Unread,
	Reading,
	Done,
}
