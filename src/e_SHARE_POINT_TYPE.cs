using UnityEngine;

/// <summary>
/// Share button sets for csSharePopup: bit i shows button i (SocialTypes order: Twitter,
/// Facebook, Line, Mail, Review).
/// </summary>
public static class e_SHARE_POINT_TYPE
{
	public const int GROWTH_REWARD = (1 << (int)SocialTypes.Twitter) | (1 << (int)SocialTypes.Facebook) | (1 << (int)SocialTypes.Line);
}
