using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offer of a recommended coin pack (set popup table): title, detail, image and up to two buy
/// buttons (the Big and the Normal coin of the set). A finished purchase raises evFinishedBuyCoin,
/// closing without buying raises evCancel.
/// </summary>
public class csRecommandCoinMoneyPopup : csPopupComponentBase
{
	public delegate void FinishedBuyCoin();
	public delegate void Cancel();

	public event FinishedBuyCoin evFinishedBuyCoin;
	public event Cancel evCancel;

	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelDetail;
	[SerializeField] private UITexture _texImage;
	[SerializeField] private UILabel _labelBtnBig;
	[SerializeField] private UILabel _labelBtnNormal;

	private csSetPopupParser.csSetPopupInfo _info;

	public static csRecommandCoinMoneyPopup createInstanceFromPrefab()
	{
		csRecommandCoinMoneyPopup popup = csAssistFunc.LoadTargetProjectPrefab<csRecommandCoinMoneyPopup>(C.MAINROOT(), "Story", "RecommandCoinPopup");
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		return popup;
	}

	/// <summary>
	/// True when the player already owns one of the set's coins (non-consumable), so there is
	/// nothing to offer. No set counts as owned.
	/// </summary>
	public static bool IsHaveRecommandCoin(csGameManager gm, csSetPopupParser.csSetPopupInfo info)
	{
		if (info == null)
		{
			return true;
		}
		foreach (csSetPopupCoinsParser.SetPopupCoinInfo btn in info.BtnList)
		{
			if (IsHaveRecommandCoin(gm, btn.CoinId))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsHaveRecommandCoin(csGameManager gm, string saleId)
	{
		if (string.IsNullOrEmpty(saleId))
		{
			return false;
		}
		ItemInfo items = gm.GameInfo.ItemInfo;
		return items.NonConsumableItems.Contains(saleId) || items.NonConsumableItemsForCheck.Contains(saleId);
	}

	public void setData(csSetPopupParser.csSetPopupInfo info)
	{
		_info = info;
		_labelTitle.text = info.Title;
		_labelDetail.text = info.Detail;
		if (!string.IsNullOrEmpty(info.ImgPath))
		{
			_texImage.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(info.ImgPath);
		}

		csSetPopupCoinsParser.SetPopupCoinInfo big = findButton(csSetPopupCoinsParser.SetPopupCoinInfo.BtnType.Big);
		csSetPopupCoinsParser.SetPopupCoinInfo normal = findButton(csSetPopupCoinsParser.SetPopupCoinInfo.BtnType.Normal);
		_labelBtnBig.text = (big != null) ? big.BtnName : string.Empty;
		_labelBtnBig.gameObject.SetActive(big != null);
		_labelBtnNormal.text = (normal != null) ? normal.BtnName : string.Empty;
		_labelBtnNormal.gameObject.SetActive(normal != null);
	}

	public void OnBuyBig()
	{
		buy(findButton(csSetPopupCoinsParser.SetPopupCoinInfo.BtnType.Big));
	}

	public void OnBuyNormal()
	{
		buy(findButton(csSetPopupCoinsParser.SetPopupCoinInfo.BtnType.Normal));
	}

	public void OnCancel()
	{
		if (evCancel != null)
		{
			evCancel();
		}
		OnBack();
	}

	protected override void MasterOnClose(GameObject go)
	{
		if (evCancel != null)
		{
			evCancel();
		}
		base.MasterOnClose(go);
	}

	private csSetPopupCoinsParser.SetPopupCoinInfo findButton(csSetPopupCoinsParser.SetPopupCoinInfo.BtnType type)
	{
		if (_info == null)
		{
			return null;
		}
		List<csSetPopupCoinsParser.SetPopupCoinInfo> list = _info.BtnList;
		csSetPopupCoinsParser.SetPopupCoinInfo found = list.Find((x) => { return x.Type == type; });
		if (found == null)
		{
			// Without typed buttons the first is the big one and the second the normal one.
			int index = (type == csSetPopupCoinsParser.SetPopupCoinInfo.BtnType.Big) ? 0 : 1;
			if (index < list.Count)
			{
				found = list[index];
			}
		}
		return found;
	}

	private void buy(csSetPopupCoinsParser.SetPopupCoinInfo btn)
	{
		if (btn == null)
		{
			return;
		}
		csCoinInfo coin = GM.StrMgr.Coin.getCoinInfoWithCoinId(btn.CoinId);
		if (coin == null)
		{
			return;
		}
		GM.BuyCoin.buyCoin(coin.Price, coin.CoinId);
		GM.BuyCoin.evCompleteBuyPop += () =>
		{
			GM.BuyCoin.RemoveEvents();
			OnBack();
			if (evFinishedBuyCoin != null)
			{
				evFinishedBuyCoin();
			}
		};
		GM.BuyCoin.evInvalidBuyPop += () =>
		{
			GM.BuyCoin.RemoveEvents();
		};
	}
}
