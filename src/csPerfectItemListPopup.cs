/*
 * Opens a popup that lists purchasable coins, sets its depth above the current foreground popup,
 * and fades and scales it in. Coin ids arrive as one colon-separated string, either passed in or
 * read from the string table, and fill the fixed item slots in order. Tapping a slot opens an info
 * popup, and confirming there starts a purchase; the shared buy events then decide the outcome.
 * The close callback gets false on a plain close and true once a purchase completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class csPerfectItemListPopup : csPopupComponentBase
{
	public delegate void ClosePopup(bool isBought);

	[SerializeField] private csCoinListItem[] _items;
	
	private ClosePopup _evClosePopup = null;
    private string _coinIds = null;
	
	public static csPerfectItemListPopup createInstanceFromPrefab(ClosePopup ev = null, string coinIds = null)
	{		
		var popup = csAssistFunc.LoadTargetProjectPrefab<csPerfectItemListPopup>(C.MAINROOT(), "Shop", "PerfectItemListPopup");		
		if(popup != null)
			popup.setData(ev, coinIds);
		
		int foreDepth = csPopup.getForegroundDepth();
		UIPanel panel = popup.GetComponent<UIPanel>();		
		panel.depth = foreDepth + 1;
		return popup;
	}
    
	protected override void Awake()
	{
		base.Awake();
        GM.BuyCoin.evClose += evBuyCancel;
        GM.BuyCoin.evInvalidBuyPop += evBuyCancel;
		GM.BuyCoin.evCompleteBuyPop += evBuyComplete;

		// Alpha and scale start at 0.01, so the panel is nearly invisible until the fade-in tween
		// in Start runs.
		updateVal(0.01f);
	}

	protected override void Start()
	{
        // An id list passed to createInstanceFromPrefab takes priority over the string-table
        // value. If neither gives any ids, the slots are left untouched and no fade-in runs.
        string coinIds = !string.IsNullOrEmpty(_coinIds) ? _coinIds : GM.StrMgr.KeyItems.getString("perfect_item_coin_ids");
		if(string.IsNullOrEmpty(coinIds))
			return;
		
		string[] strArray = coinIds.Split(':');
		var list = new List<csCoinInfo>();
		for(int i = 0; i < strArray.Length; ++i)
		{
			// Ids with no local coin info are skipped and later coins move up. For example, with
			// "a:b:c" and b unknown, slot 0 gets a and slot 1 gets c.
			csCoinInfo info = GM.StrMgr.Coin.getCoinInfoWithCoinId(strArray[i]);
			if(info != null)
				list.Add(info);
		}
		
		for(int i = 0; i < _items.Length; ++i)
		{
			csCoinListItem item = _items[i];
			// Slots past the end of the coin list get null info but still receive UpdateContent.
			if(i < list.Count)
				item.setCoinInfo(list[i], evBuyCoin);
			else
				item.setCoinInfo(null, evBuyCoin);
			item.UpdateContent();
		}

		// Tweens from 0.01 to 1 over 0.3 seconds, calling updateVal each step so alpha and scale
		// rise together.
		iTweenManager.PlayWithHashTable("alpha", 0.01f, 1f, .3f, "updateVal", iTween.EaseType.linear.ToString(), this.gameObject);
	}
	
	public void setData(ClosePopup ev, string coinIds)
	{
        _coinIds = coinIds;
		_evClosePopup = ev;
	}
	
	void OnDestroy()
	{
		GM.BuyCoin.evClose -= evBuyCancel;
        GM.BuyCoin.evInvalidBuyPop -= evBuyCancel;
		GM.BuyCoin.evCompleteBuyPop -= evBuyComplete;
	}
	
	public void OnClose()
	{
		if(_evClosePopup != null)
			_evClosePopup.Invoke(false);
		OnBack();
	}
	
	private void evBuyCoin(csCoinInfo info)
	{
		csPerfectItemInfoPopup.createInstanceFromPrefab(info, (isSelectBuy) =>
		{
			if (isSelectBuy)
			{
				// If this check fails, the confirmed choice is dropped and no purchase starts.
				if (GameHandler.checkAgeAndLimit(info.Price) == false)
					return;
				
				GM.BuyCoin.buyCoin(info.Price, info.CoinId);
			}
		});
	}
	
	private void evBuyCancel()
	{
		
	}
	
	private void evBuyComplete()
	{	
		if(_evClosePopup != null)
			_evClosePopup.Invoke(true);

		csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString("SH000019"), (key) => { OnBack(); }, (key) => { OnBack(); }, null);
	}

	private void updateVal(float val)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		panel.alpha = val;
		csAssistFunc.ScaleformSetXAndY(this.gameObject.transform, val, val);
	}
}
