using System;
using UnityEngine;

/// <summary>
/// One labelled volume slider row. Every value change is forwarded to the registered callback.
/// </summary>
public class csMutableOptionSlider : MonoBehaviour
{
	public delegate void OptionSliderAction(float val);

	[SerializeField]
	private UILabel _labelTitle;

	[SerializeField]
	private UISlider _slider;

	[SerializeField]
	private GameObject _objRight;

	private csMutableOptionSlider.OptionSliderAction _optionSliderAction;

	public event csMutableOptionSlider.OptionSliderAction evOptionSlider
	{
		add
		{
			this._optionSliderAction = (csMutableOptionSlider.OptionSliderAction)Delegate.Combine(this._optionSliderAction, value);
		}
		remove
		{
			this._optionSliderAction = (csMutableOptionSlider.OptionSliderAction)Delegate.Remove(this._optionSliderAction, value);
		}
	}

	public UILabel LabelTitle
	{
		get
		{
			return this._labelTitle;
		}
	}

	public UISlider Slider
	{
		get
		{
			return this._slider;
		}
	}

	public GameObject ObjRight
	{
		get
		{
			return this._objRight;
		}
	}

	/// <summary>
	/// Returns null if the prefab or component is missing. Callers that set .name on the result
	/// will throw in that case.
	/// </summary>
	public static csMutableOptionSlider GetOptionSlider(string title, float val, csMutableOptionSlider.OptionSliderAction ev = null)
	{
		csMutableOptionSlider result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "MutableOptionSlider");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csMutableOptionSlider>();
			if (result != null)
			{
				result.Init(title, val, ev);
			}
		}
		return result;
	}

	private void OnDestroy()
	{
		this._optionSliderAction = null;
	}

	/// <summary>
	/// Each call adds ev to the callbacks it already has, so calling Init twice makes each slider
	/// change fire twice. The prefab must contain a child named "Right", otherwise .gameObject
	/// throws.
	/// </summary>
	public void Init(string title, float val, csMutableOptionSlider.OptionSliderAction ev = null)
	{
		this._labelTitle.text = title;
		this._slider.value = val;
		if (ev != null)
		{
			this._optionSliderAction = (csMutableOptionSlider.OptionSliderAction)Delegate.Combine(this._optionSliderAction, ev);
		}
		this._objRight = base.transform.FindChild("Right").gameObject;
	}

	/// <summary>
	/// Hooked to the slider's change notification. Setting the slider value in Init may also run
	/// this, before or after ev is attached, depending on NGUI timing.
	/// </summary>
	public void evSliderValueChanged()
	{
		if (this._optionSliderAction != null)
		{
			this._optionSliderAction((float)this._slider.value);
		}
	}
}
