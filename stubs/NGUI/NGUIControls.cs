// Stand-in for NGUI, the UI library: buttons, event listener, toggles, sliders, input fields and
// the UI camera's touch state. A plain headless replacement; there is no pointer input, so clicks
// come as the OnClick message (SendMessage) a tap would deliver.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	protected State mState = State.Normal;

	/// <summary>Records the visual state; nothing is drawn, so the change is immediate.</summary>
	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}

/// <summary>A clickable button: runs its onClick delegates when it gets the OnClick message while enabled.</summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mDisabled = false;
	string mNormalSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled || mDisabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			mDisabled = !value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown in the normal state; setting it changes this button's sprite.</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = GetComponent<UISprite>();
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null && mState == State.Normal) sp.spriteName = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}

/// <summary>Turns the messages an object receives into delegates: UIEventListener.Get(go).onClick += ...</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>A checkbox: keeps its value and runs onChange when it changes, with current set. Toggles of one group
/// (not 0) are radio buttons: turning one on turns the others off, and a tap on the one that is on does nothing.</summary>
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;

	/// <summary>A tap flips the checkbox.</summary>
	void OnClick()
	{
		if (enabled && !(group != 0 && value)) value = !value;
	}

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			if (value && group != 0)
				foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.value = false;
			mIsActive = value;
			UIToggle before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}
}

/// <summary>A bar with a 0..1 value; runs onChange when the value changes, with current set.</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}

	/// <summary>The bar's alpha, given to the widgets that make it up.</summary>
	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value;
		}
	}
}

public class UISlider : UIProgressBar
{
}

/// <summary>A text field: keeps its value, shows it on its label and runs onChange / onSubmit.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (label != null) label.text = v;
			Run(onChange);
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	/// <summary>Whether the field has the keyboard focus; there is no keyboard headless.</summary>
	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	/// <summary>What pressing Return in the field does: runs onSubmit.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}
}

/// <summary>The camera that routes touches to widgets. With no pointer input its touch state stays empty.</summary>
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch;
}
