using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The coin gauge bar of the thief header: fades in before the gauge moves, and pulses its plus
/// glow while coins are being added.
/// </summary>
public class csThiefCoinBarAnimation : MonoBehaviour
{
	private const float kFADE_TIME = 0.2f;
	private const float kPULSE_TIME = 0.5f;

	[SerializeField] private UIWidget _widgetBar;
	[SerializeField] private UIWidget _widgetPlus;

	private int _plusId = 0;

	public void setAlphaZero()
	{
		_widgetBar.alpha = 0f;
		_widgetPlus.alpha = 0f;
	}

	/// <summary>
	/// Fades the bar in, then calls onFinished.
	/// </summary>
	public void startBarAnimation(Action onFinished)
	{
		StartCoroutine(fadeBar(onFinished));
	}

	public void startPlusAni()
	{
		StartCoroutine(pulsePlus(++_plusId));
	}

	public void stopPlusAni()
	{
		_plusId++;
		_widgetPlus.alpha = 0f;
	}

	private IEnumerator fadeBar(Action onFinished)
	{
		float t = 0f;
		while (t < kFADE_TIME)
		{
			t += Time.deltaTime;
			_widgetBar.alpha = Mathf.Clamp01(t / kFADE_TIME);
			yield return null;
		}
		_widgetBar.alpha = 1f;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>Pulses until stopPlusAni or a newer startPlusAni.</summary>
	private IEnumerator pulsePlus(int plusId)
	{
		float t = 0f;
		while (plusId == _plusId)
		{
			t += Time.deltaTime;
			_widgetPlus.alpha = 1f - Mathf.Abs((t / kPULSE_TIME) % 2f - 1f);
			yield return null;
		}
	}
}
