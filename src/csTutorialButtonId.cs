/*
 * Lets a button be pressed by a named game event. Start registers BtnEvent with the game manager,
 * bound to forceOnClick, and OnDestroy removes the same key. Firing the event runs the button's
 * onClick delegates. The key is Identifier plus ":" plus _btnEvent, or plus the object name when
 * _btnEvent is empty.
 */
using UnityEngine;

public class csTutorialButtonId : MonoBehaviour 
{
	private csGameManager _gm;
	private csGameManager GM
	{
		get
		{
			if(_gm == null)
			{
				// The manager is found on first use and cached; later reads reuse it.
				_gm = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
			}
			return _gm;
		}
	}

	[SerializeField]
	private string _identifier = string.Empty;
	public string Identifier
	{
		get
		{
			return _identifier;
		}

		set
		{
			_identifier = value;
		}
	}
	
	[SerializeField]
	private string _btnEvent = string.Empty;
	public string BtnEvent
	{
		get
		{
			if(string.IsNullOrEmpty(_btnEvent))
			{
				// With no explicit event, the key falls back to "Identifier:objectName".
				return Identifier + ":" + name;
			}
			else
			{
				return Identifier + ":" + _btnEvent;
			}
		}

		set
		{
			_btnEvent = value;
		}
	}

	// Use this for initialization
	void Start () 
	{
		RegistEvent();
	}

	void OnDestroy()
	{
		if(GM != null)
		{
			// Removal rebuilds the key from Identifier and BtnEvent, so both must keep the values
			// they had when registered.
			GM.removeEvent(BtnEvent, gameObject, "forceOnClick");
		}
	}

	/// <summary>
	/// 強制的にクリック反応
	/// </summary>
	private void forceOnClick()
	{
		// Runs the onClick list of the UIButton on this object, as a real click would; it does
		// nothing when there is no UIButton.
		UIButton button = gameObject.GetComponent<UIButton>();
		if(button != null)
		{
			EventDelegate.Execute(button.onClick);
		}
	}

	public void RegistEvent()
	{
		if(GM != null)
		{
			GM.registEvent(BtnEvent, gameObject, "forceOnClick");
		}
	}
}
