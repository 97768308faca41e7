using UnityEngine;

/// <summary>
/// What follows a detect scene.
/// </summary>
public enum DetectNextType
{
	Scene,
	Suspect,
	Liar,
}
