using UnityEngine;

/// <summary>
/// Store the app was installed from.
/// </summary>
public enum MaketType
{
	ANDROID,
	IPHONE,
	PC,
}
