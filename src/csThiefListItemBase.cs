using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the list rows that slide in: PlayMoveIn waits MoveInDelay seconds, then moves the row in
/// from the right while its widgets fade in.
/// </summary>
public class csThiefListItemBase : MonoBehaviour
{
	private const float kMOVE_TIME = 0.25f;
	private const float kMOVE_OFFSET_X = 100f;

	public float MoveInDelay = 0f;

	public void PlayMoveIn()
	{
		StopAllCoroutines();
		StartCoroutine(moveIn());
	}

	private IEnumerator moveIn()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		float[] alphas = new float[widgets.Length];
		for (int i = 0; i < widgets.Length; ++i)
		{
			alphas[i] = widgets[i].alpha;
			widgets[i].alpha = 0f;
		}

		if (MoveInDelay > 0f)
		{
			yield return new WaitForSeconds(MoveInDelay);
		}

		Vector3 end = transform.localPosition;
		Vector3 start = end + new Vector3(kMOVE_OFFSET_X, 0f, 0f);
		float t = 0f;
		while (t < kMOVE_TIME)
		{
			float rate = t / kMOVE_TIME;
			transform.localPosition = Vector3.Lerp(start, end, rate);
			for (int i = 0; i < widgets.Length; ++i)
			{
				if (widgets[i] != null) widgets[i].alpha = alphas[i] * rate;
			}
			yield return null;
			t += Time.deltaTime;
		}
		transform.localPosition = end;
		for (int i = 0; i < widgets.Length; ++i)
		{
			if (widgets[i] != null) widgets[i].alpha = alphas[i];
		}
	}
}
