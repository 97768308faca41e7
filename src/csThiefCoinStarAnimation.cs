using System.Collections;
using UnityEngine;

/// <summary>
/// The star count of the thief header (one star per 100 coins): shows the number, and on a rise
/// flashes the "+" mark while the new count appears.
/// </summary>
public class csThiefCoinStarAnimation : MonoBehaviour
{
	private const float kPLUS_TIME = 0.6f;

	[SerializeField] private UILabel _labelCount;
	[SerializeField] private UIWidget _widgetStar;
	[SerializeField] private UIWidget _widgetPlus;

	public void setAlphaZero()
	{
		_widgetStar.alpha = 0f;
		_widgetPlus.alpha = 0f;
	}

	public void setStarCount(string count)
	{
		_labelCount.text = count;
		_widgetStar.alpha = 1f;
	}

	public void startPlusAni(string count)
	{
		StopAllCoroutines();
		StartCoroutine(plus(count));
	}

	private IEnumerator plus(string count)
	{
		_widgetPlus.alpha = 1f;
		setStarCount(count);
		float t = 0f;
		while (t < kPLUS_TIME)
		{
			t += Time.deltaTime;
			_widgetPlus.alpha = 1f - Mathf.Clamp01(t / kPLUS_TIME);
			yield return null;
		}
		_widgetPlus.alpha = 0f;
	}
}
