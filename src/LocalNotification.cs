using UnityEngine;

/// <summary>
/// Share popup button sets used by the notices (bit i shows SocialTypes i).
/// </summary>
public static class LocalNotification
{
	public static class Type
	{
		/// <summary>The share buttons and the review button.</summary>
		public const int ShareReview = (1 << (int)SocialTypes.Twitter) | (1 << (int)SocialTypes.Facebook) | (1 << (int)SocialTypes.Line) | (1 << (int)SocialTypes.Review);
	}
}
