// Stands in for Easing, the static easing-curve helper: value from start (t = 0) to end (t = 1).
public static class Easing
{
	public static float easeOutCubic(float start, float end, float value)
	{
		return iTween.Ease(iTween.EaseType.easeOutCubic, start, end, value);
	}

	public static float easeOutQuad(float start, float end, float value)
	{
		return iTween.Ease(iTween.EaseType.easeOutQuad, start, end, value);
	}
}
