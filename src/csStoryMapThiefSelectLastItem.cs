/*
 * Holds one stage choice in the last-selection popup. It starts hidden and cannot be touched,
 * becomes tappable through setTouchEnable, and fades in a played marker when the stage has been
 * played. It also tracks a two-tap selection.
 */
using UnityEngine;

public class csStoryMapThiefSelectLastItem : MonoBehaviour 
{
	// Stage Data
	[SerializeField]
	private	ThiefStageData	_data;
	public	ThiefStageData	Data
	{
		get
		{
			return	_data;
		}
	}

	// UI Elements
	[SerializeField]
	private	csColorUpdater	_colorPlayed;
	[SerializeField]
	private	UISprite		_playSprite;
	[SerializeField]
	private	UISprite		_filterSprite;
	[SerializeField]
	private	BoxCollider		_box;

	private	bool			_isSelected = false;

	void Awake()
	{
		_filterSprite.enabled = false;
		_playSprite.enabled = false;
		_box.enabled = false;
		_colorPlayed.a = 0;
	}

	public void setData(ThiefStageData data)
	{
		_data = data;
	}

	public void setTouchEnable()
	{
		_box.enabled = true;
		setPlayRecord();
	}

	public void setPlayRecord()
	{
		if (Data.PlayCount > 0)
		{
			iTweenManager.PlayWithHashTable(0f, 1f, 0.3f, 0f, "updateAlpha", "linear", _colorPlayed.gameObject);
		}
	}

	/// <summary>
	/// Returns true only when the item was already selected and is selected again, which is a
	/// second tap on it. Any other call stores the flag and returns false. The sprites follow the
	/// flag either way.
	/// </summary>
	public bool setSelected(bool flag)
	{
		if (flag)
		{
			// 연출
		}

		_playSprite.enabled = flag;
		_filterSprite.enabled = flag;

		if (_isSelected)
		{
			if (flag)
			{
				return true;
			}
		}

		_isSelected = flag;
		return false;
	}
}
