using System;
using UnityEngine;

/// <summary>
/// An image button with separate on and off textures. Only one texture is visible at a time.
/// </summary>
public class csMutableOptionTextureButton : MonoBehaviour
{
	public delegate void OptionButtonAction();

	[SerializeField]
	private UITexture _texOn;

	[SerializeField]
	private UITexture _texOff;

	private csMutableOptionTextureButton.OptionButtonAction _optionButtonAction;

	public event csMutableOptionTextureButton.OptionButtonAction evOptionButton
	{
		add
		{
			this._optionButtonAction = (csMutableOptionTextureButton.OptionButtonAction)Delegate.Combine(this._optionButtonAction, value);
		}
		remove
		{
			this._optionButtonAction = (csMutableOptionTextureButton.OptionButtonAction)Delegate.Remove(this._optionButtonAction, value);
		}
	}

	public UIButton Button
	{
		get
		{
			return base.GetComponentInChildren<UIButton>();
		}
	}

	/// <summary>
	/// The getter reads the root widget only. The setter resizes every widget underneath, including
	/// the root, so all of them stay the same size.
	/// </summary>
	public int width
	{
		get
		{
			return base.GetComponent<UIWidget>().width;
		}
		set
		{
			UIWidget[] componentsInChildren = base.GetComponentsInChildren<UIWidget>(true);
			int i = 0;
			int num = componentsInChildren.Length;
			while (i < num)
			{
				UIWidget uIWidget = componentsInChildren[i];
				uIWidget.width = value;
				i++;
			}
		}
	}

	public int height
	{
		get
		{
			return base.GetComponent<UIWidget>().height;
		}
		set
		{
			UIWidget[] componentsInChildren = base.GetComponentsInChildren<UIWidget>(true);
			int i = 0;
			int num = componentsInChildren.Length;
			while (i < num)
			{
				UIWidget uIWidget = componentsInChildren[i];
				uIWidget.height = value;
				i++;
			}
		}
	}

	/// <summary>
	/// Sizes the whole button to the on texture's native size. The off texture is expected to have
	/// the same dimensions.
	/// </summary>
	public void setMakePixelPerfect()
	{
		this._texOn.MakePixelPerfect();
		this._texOff.MakePixelPerfect();
		this.width = this._texOn.width;
		this.height = this._texOn.height;
	}

	public static csMutableOptionTextureButton GetOptionButton(Texture texOn, Texture texOff, csMutableOptionTextureButton.OptionButtonAction ev = null)
	{
		csMutableOptionTextureButton result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "MutableOptionTextureButton");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csMutableOptionTextureButton>();
			if (result != null)
			{
				result.Init(texOn, texOff, ev);
			}
		}
		return result;
	}

	private void OnDestroy()
	{
		this._optionButtonAction = null;
	}

	/// <summary>
	/// Each call adds ev again, so repeated Init calls make the callback fire more than once.
	/// </summary>
	public void Init(Texture texOn, Texture texOff, csMutableOptionTextureButton.OptionButtonAction ev = null)
	{
		if (ev != null)
		{
			this._optionButtonAction = (csMutableOptionTextureButton.OptionButtonAction)Delegate.Combine(this._optionButtonAction, ev);
		}
		this._texOn.mainTexture = texOn;
		this._texOff.mainTexture = texOff;
	}

	/// <summary>
	/// The naming is inverted. isEnable = false marks the selected option: its button is disabled
	/// and it shows the "on" texture. Enabled buttons show the "off" texture.
	/// </summary>
	public void setBtnEnable(bool isEnable)
	{
		this.Button.isEnabled = isEnable;
		this._texOn.gameObject.SetActive(!isEnable);
		this._texOff.gameObject.SetActive(isEnable);
	}

	public void OnSelected()
	{
		if (this._optionButtonAction != null)
		{
			this._optionButtonAction();
		}
	}
}
