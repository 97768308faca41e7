using System;
using UnityEngine;

/// <summary>
/// "No tickets" popup: Buy opens the coin list; a purchase there runs onBought, leaving it without
/// buying (or Cancel here) runs onCancel.
/// </summary>
public class csNoHpBuyItemPopup : csPopupComponentBase
{
	private Action _onBought;
	private Action _onCancel;

	public static csNoHpBuyItemPopup Show(Action onBought, Action onCancel)
	{
		csNoHpBuyItemPopup popup = csAssistFunc.LoadTargetProjectPrefab<csNoHpBuyItemPopup>(C.MAINROOT(), "Common", "NoHpBuyItemPopup");
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		popup._onBought = onBought;
		popup._onCancel = onCancel;
		return popup;
	}

	public void OnBuy()
	{
		Action onBought = _onBought;
		Action onCancel = _onCancel;
		OnBack();
		csCoinListPopup.createInstanceFromPrefab((csCoinListBase coinList, bool isBought) =>
		{
			if (isBought)
			{
				if (onBought != null) onBought();
			}
			else if (onCancel != null)
			{
				onCancel();
			}
		});
	}

	/// <summary>A tap on the background counts as Cancel.</summary>
	protected override void MasterOnClose(GameObject go)
	{
		OnCancel();
	}

	public void OnCancel()
	{
		OnBack();
		if (_onCancel != null)
		{
			_onCancel();
		}
	}
}
