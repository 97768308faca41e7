using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// A toggle that can be tapped (OnSwitch) or dragged. When it is not being dragged, its fill
/// animates toward isActive.
/// </summary>
public class csMutableOptionSwitch : MonoBehaviour
{
	public delegate void OptionSwitchAction(bool isActive);

	[SerializeField]
	private UIWidget _widgetSwitch;

	[SerializeField]
	private UISprite _spriteTrue;

	[SerializeField]
	private UISprite _spriteFalse;

	[SerializeField]
	private UISprite _spriteHandle;

	[SerializeField]
	private UILabel _labelTitle;

	[SerializeField]
	private csTouchPosition _touchPosition;

	private bool isSlideAction;

	private bool isSlideMove;

	private bool isButtonAction;

	private csMutableOptionSwitch.OptionSwitchAction _optionSwitchAction;

	/// <summary>
	/// radius bounds the handle's local x to plus or minus this value. speed is fill per second, so
	/// 4 gives a full swing in 0.25 s.
	/// </summary>
	public float radius = 29f;

	public float speed = 4f;

	private bool isActive = true;

	private float _trueFillAmount = 1f;

	private Vector2 movePosition = Vector2.zero;

	public event csMutableOptionSwitch.OptionSwitchAction evOptionSwitch
	{
		add
		{
			this._optionSwitchAction = (csMutableOptionSwitch.OptionSwitchAction)Delegate.Combine(this._optionSwitchAction, value);
		}
		remove
		{
			this._optionSwitchAction = (csMutableOptionSwitch.OptionSwitchAction)Delegate.Remove(this._optionSwitchAction, value);
		}
	}

	public UIWidget WidgetSwitch
	{
		get
		{
			return this._widgetSwitch;
		}
	}

	public UILabel LabelTitle
	{
		get
		{
			return this._labelTitle;
		}
	}

	public static csMutableOptionSwitch GetOptionSwitch(string title, bool isActive, csMutableOptionSwitch.OptionSwitchAction ev = null)
	{
		csMutableOptionSwitch result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "MutableOptionSwitch");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csMutableOptionSwitch>();
			if (result != null)
			{
				result.Init(title, isActive, ev);
			}
		}
		return result;
	}

	private void Start()
	{
		// Snaps the fill to the current state so that the switch does not animate on first show.
		this._trueFillAmount = ((!this.isActive) ? 0f : 1f);
		this._touchPosition.evTouchDown += new csTouchPosition.TouchPositionAction(this.evTouchDown);
		this._touchPosition.evTouchMove += new csTouchPosition.TouchPositionAction(this.evTouchMove);
		this._touchPosition.evTouchUp += new csTouchPosition.TouchPositionAction(this.evTouchUp);
	}

	private void OnDestroy()
	{
		this._optionSwitchAction = null;
	}

	/// <summary>
	/// While a drag is in progress, the finger owns the fill, so the animation toward isActive
	/// pauses.
	/// </summary>
	private void Update()
	{
		if (!this.isSlideAction)
		{
			this._trueFillAmount = Mathf.Clamp01(this._trueFillAmount + this.speed * Time.deltaTime * ((!this.isActive) ? -1f : 1f));
			this.UpdateView();
		}
	}

	private void UpdateView()
	{
		this._spriteTrue.fillAmount = this._trueFillAmount;
		this._spriteFalse.fillAmount = 1f - this._trueFillAmount;
		Vector3 localPosition = this._spriteHandle.transform.localPosition;
		// The handle follows the fill edge. It starts at the true sprite's x and moves up to its
		// full width, then is clamped to plus or minus radius.
		localPosition.x = this._spriteTrue.transform.localPosition.x + (float)this._spriteTrue.width * this._trueFillAmount;
		localPosition.x = Mathf.Clamp(localPosition.x, -this.radius, this.radius);
		this._spriteHandle.transform.localPosition = localPosition;
	}

	public void Init(string title, bool isActive, csMutableOptionSwitch.OptionSwitchAction ev = null)
	{
		this._labelTitle.text = title;
		this.isActive = isActive;
		this._trueFillAmount = ((!isActive) ? 0f : 1f);
		this._spriteTrue.fillAmount = this._trueFillAmount;
		this._spriteFalse.fillAmount = 1f - this._trueFillAmount;
		if (ev != null)
		{
			this._optionSwitchAction = (csMutableOptionSwitch.OptionSwitchAction)Delegate.Combine(this._optionSwitchAction, ev);
		}
	}

	private void FixedActive()
	{
		if (this._optionSwitchAction != null)
		{
			this._optionSwitchAction(this.isActive);
		}
	}

	/// <summary>
	/// The touch position is taken as relative to the switch centre. Only a touch inside the
	/// widget's centred rect starts a slide.
	/// </summary>
	private void evTouchDown(Vector2 position)
	{
		Rect rect = new Rect(-(float)this._widgetSwitch.width * 0.5f, -(float)this._widgetSwitch.height * 0.5f, (float)this._widgetSwitch.width, (float)this._widgetSwitch.height);
		this.isSlideAction = rect.Contains(position);
		this.isSlideMove = false;
		this.movePosition = position;
	}

	private void evTouchMove(Vector2 position)
	{
		if (this.isSlideAction)
		{
			// Movement under 5 units still counts as a tap, so a small jitter does not turn a tap
			// into a drag.
			if (!this.isSlideMove && 5f < Vector2.Distance(this.movePosition, position))
			{
				this.isSlideMove = true;
			}
			if (this.isSlideMove)
			{
				// Maps x across the widget to a fill from 0 to 1. For example, with width 100, x =
				// 10 gives (10 + 50) / 100 = 0.6.
				this._trueFillAmount = Mathf.Clamp01((position.x + (float)this._widgetSwitch.width * 0.5f) / (float)this._widgetSwitch.width);
				this.UpdateView();
			}
		}
	}

	/// <summary>
	/// On release, the fill decides the state. It must be strictly above 0.5 to count as on, so
	/// exactly 0.5 means off. This step is skipped if OnSwitch already handled the touch as a tap,
	/// so the tap is not overwritten by the fill, which is still animating.
	/// </summary>
	private void evTouchUp(Vector2 position)
	{
		if (!this.isButtonAction && this.isSlideAction)
		{
			this.isActive = (0.5f < this._trueFillAmount);
			this.FixedActive();
		}
		this.isButtonAction = false;
		this.isSlideMove = false;
		this.isSlideAction = false;
	}

	/// <summary>
	/// The tap toggles the state and fires the callback. It sets isButtonAction so that the next
	/// evTouchUp does not decide the state a second time.
	/// </summary>
	public void OnSwitch()
	{
		this.isActive = !this.isActive;
		this.FixedActive();
		this.isButtonAction = true;
	}
}
