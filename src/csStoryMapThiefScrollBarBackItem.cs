/*
 * Reports a click by raising evClickItem with this item's index, but only when a handler has
 * subscribed.
 */
using UnityEngine;

public class csStoryMapThiefScrollBarBackItem : MonoBehaviour 
{
	public int index;

	public delegate void ClickItem(int index);
	private ClickItem	_clickItem;
	public event ClickItem evClickItem
	{
		add{
			_clickItem += value;
		}

		remove{
			_clickItem -= value;
		}
	}

	public void OnClickItem()
	{
		if (_clickItem != null)
		{
			_clickItem(index);
		}
	}
}
