using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One column of the money story map (season, stage or scene). It fades in and out, and moves the
/// map page to the previous or next column.
/// </summary>
public class csStoryMapMoneyBase : MonoBehaviour
{
	private const float kFADE_TIME = 0.25f;

	private csStoryMapMoneyMapPage _parent;
	private bool _isAnimating = false;

	public csStoryMapMoneyMapPage Parent
	{
		get
		{
			if (_parent == null)
			{
				_parent = NGUITools.FindInParents<csStoryMapMoneyMapPage>(gameObject);
			}
			return _parent;
		}
	}

	public bool IsAnimating { get { return _isAnimating; } }

	public void fadeIn()
	{
		fadeIn(null);
	}

	public void fadeIn(Action onFinished)
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(fade(1f, false, onFinished));
	}

	public void fadeOut()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StopAllCoroutines();
		StartCoroutine(fade(0f, true, null));
	}

	/// <summary>
	/// Back button: shows the previous column. False when this is the first one, or while a panel
	/// is still fading.
	/// </summary>
	public void OnPrevPage()
	{
		PrevPage();
	}

	protected virtual bool PrevPage()
	{
		csStoryMapMoneyMapPage.PageTypes current = Parent.CurrentPageInfo.CurrentPageType;
		if (current == csStoryMapMoneyMapPage.PageTypes.Season)
		{
			return false;
		}
		return Parent.evShowPage(current - 1);
	}

	public virtual bool NextPage()
	{
		csStoryMapMoneyMapPage.PageTypes current = Parent.CurrentPageInfo.CurrentPageType;
		if (current == csStoryMapMoneyMapPage.PageTypes.Scene)
		{
			return false;
		}
		return Parent.evShowPage(current + 1);
	}

	/// <summary>
	/// Continues the story from the player's current scene.
	/// </summary>
	public void ShowContinue()
	{
		Parent.evSelectFocus();
	}

	private IEnumerator fade(float target, bool hideAtEnd, Action onFinished)
	{
		_isAnimating = true;
		float start = getAlpha();
		float t = 0f;
		while (t < kFADE_TIME)
		{
			t += Time.deltaTime;
			setAlpha(Mathf.Lerp(start, target, t / kFADE_TIME));
			yield return null;
		}
		setAlpha(target);
		_isAnimating = false;
		if (hideAtEnd)
		{
			gameObject.SetActive(false);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}

	private float getAlpha()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) return panel.alpha;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) return widget.alpha;
		return 1f;
	}

	private void setAlpha(float alpha)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
			return;
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = alpha;
		}
	}
}
