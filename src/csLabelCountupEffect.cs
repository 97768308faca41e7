using UnityEngine;

/// <summary>
/// Counts the number shown on the label of this object from one value to another.
/// </summary>
public class csLabelCountupEffect : MonoBehaviour
{
	private const float kDURATION = 0.5f;

	private UILabel _label;

	private UILabel Label
	{
		get
		{
			if (_label == null)
			{
				_label = GetComponent<UILabel>();
				if (_label == null)
				{
					_label = GetComponentInChildren<UILabel>();
				}
			}
			return _label;
		}
	}

	public void Play(float from, float to)
	{
		Play(from, to, 0f, iTween.EaseType.easeOutQuad, iTween.LoopType.none);
	}

	/// <summary>
	/// Starts the count at from and tweens it to to; a running count is replaced.
	/// </summary>
	public void Play(float from, float to, float delay, iTween.EaseType easeType, iTween.LoopType loopType)
	{
		iTween.Stop(gameObject);
		updateValue(from);
		if (from == to)
		{
			return;
		}
		iTweenManager.PlayWithHashTable(from, to, kDURATION, delay, "updateValue", easeType.ToString(), loopType, gameObject, "finishCountup", gameObject);
		_target = to;
	}

	private float _target;

	private void updateValue(float value)
	{
		if (Label != null)
		{
			Label.text = Mathf.RoundToInt(value).ToString();
		}
	}

	private void finishCountup()
	{
		updateValue(_target);
	}
}
