using UnityEngine;

/// <summary>
/// Alpha of the widget (or panel) on this object. Tweens drive it through updateAlpha by name.
/// </summary>
public class csColorUpdater : MonoBehaviour
{
	private UIWidget _widget;
	private UIPanel _panel;

	public float a
	{
		get
		{
			find();
			if (_widget != null) return _widget.alpha;
			if (_panel != null) return _panel.alpha;
			return 0f;
		}
		set
		{
			updateAlpha(value);
		}
	}

	public void updateAlpha(float alpha)
	{
		find();
		if (_widget != null)
		{
			_widget.alpha = alpha;
		}
		else if (_panel != null)
		{
			_panel.alpha = alpha;
		}
	}

	private void find()
	{
		if (_widget == null && _panel == null)
		{
			_widget = GetComponent<UIWidget>();
			if (_widget == null)
			{
				_panel = GetComponent<UIPanel>();
			}
		}
	}
}
