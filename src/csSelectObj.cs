using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The answer list of a choice: holds the csSelectItem buttons. The first tap on an item
/// highlights it, a second tap on the same item chooses it; the chosen item plays its effect and,
/// when that ends, evSelectedItem reports it.
/// </summary>
public class csSelectObj : MonoBehaviour
{
	public delegate void SelectedItem(csSelectItem item);
	public event SelectedItem evSelectedItem;

	[SerializeField]
	private csSelectItem[] _items = new csSelectItem[0];

	[SerializeField]
	private UISprite _spriteSelectEffect;

	private bool _isWaitForSelect = false;
	private bool _isSelected = false;
	private csSelectItem _highlightItem = null;

	public bool IsWaitForSelect { get { return _isWaitForSelect; } }
	public bool IsSelected { get { return _isSelected; } }
	public UISprite SpriteSelectEffect { get { return _spriteSelectEffect; } }

	/// <summary>
	/// Shows the answers on the items in order; items without an answer are hidden.
	/// </summary>
	public void setData(List<SelectData> answerList)
	{
		_isSelected = false;
		_highlightItem = null;
		if (_spriteSelectEffect != null)
		{
			_spriteSelectEffect.gameObject.SetActive(false);
		}
		for (int i = 0; i < _items.Length; ++i)
		{
			SelectData data = (answerList != null && i < answerList.Count) ? answerList[i] : null;
			_items[i].setData(data, i);
		}
		_isWaitForSelect = true;
	}

	public void OnSelectItem(csSelectItem item)
	{
		if (!_isWaitForSelect || _isSelected)
		{
			return;
		}
		if (_highlightItem != item)
		{
			_highlightItem = item;
			return;
		}

		_isSelected = true;
		_isWaitForSelect = false;
		foreach (csSelectItem other in _items)
		{
			if (other.gameObject.activeSelf)
			{
				other.hideObj(other == item);
			}
		}
	}

	public void OnResetHighlightItems()
	{
		_highlightItem = null;
		foreach (csSelectItem item in _items)
		{
			item.resetStatsAndColorAni();
		}
	}

	/// <summary>
	/// Marks the highlight: plays the select sound.
	/// </summary>
	public void OnSetHighlightAnimation()
	{
		csGameManager gm = C.GM();
		if (gm != null && gm.SoundMgr != null)
		{
			gm.SoundMgr.play(C.STR_PATH_SOUND_PROJECT + "/button_ok_1");
		}
	}

	public void FinishSelectEffectScale(csSelectItem item)
	{
		if (evSelectedItem != null)
		{
			evSelectedItem(item);
		}
	}
}
