using System.Collections;
using UnityEngine;

/// <summary>
/// Sparkle on a highlighted cell: blinks its widgets until stopped, or fades them out.
/// </summary>
public class csKira : MonoBehaviour
{
	private const float kBLINK_TIME = 0.6f;
	private const float kFADE_TIME = 0.3f;

	public void StartAnimationBlinkOnly()
	{
		StopAllCoroutines();
		StartCoroutine(blink());
	}

	public void StartAnimationFadeout()
	{
		StopAllCoroutines();
		StartCoroutine(fadeout());
	}

	/// <summary>
	/// Stops the running animation and leaves the sparkle where it is.
	/// </summary>
	public void stopAnimation()
	{
		StopAllCoroutines();
	}

	private IEnumerator blink()
	{
		float t = 0f;
		while (true)
		{
			t += Time.deltaTime;
			float phase = 1f - Mathf.Abs((t / kBLINK_TIME) % 2f - 1f);
			setAlpha(phase);
			yield return null;
		}
	}

	private IEnumerator fadeout()
	{
		float start = getAlpha();
		float t = 0f;
		while (t < kFADE_TIME)
		{
			t += Time.deltaTime;
			setAlpha(Mathf.Lerp(start, 0f, t / kFADE_TIME));
			yield return null;
		}
		setAlpha(0f);
	}

	private float getAlpha()
	{
		UIWidget w = GetComponentInChildren<UIWidget>();
		return (w != null) ? w.alpha : 0f;
	}

	private void setAlpha(float alpha)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			w.alpha = alpha;
		}
	}
}
