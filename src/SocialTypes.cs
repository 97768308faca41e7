using UnityEngine;

/// <summary>
/// Share targets, in the order of the share buttons.
/// </summary>
public enum SocialTypes
{
	Twitter,
	Facebook,
	Line,
	Mail,
	Review,
}
