using UnityEngine;

/// <summary>
/// Text speed in the story. Saved by name, so the names must not change.
/// </summary>
public enum StoryPlaySpeedType
{
	Slowest,
	Slow,
	Normal,
	Fast,
	Fastest,
}
