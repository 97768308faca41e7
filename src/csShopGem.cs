/*
 * Gem tab of the shop: each Reload asks the server for the coin list, and the reply builds one
 * list item per coin into the grid. Tapping an item starts a coin purchase through the shared
 * buyer. When a purchase completes or is rejected, the tab clears its items and reloads a moment
 * later, but only while it is active. The buy-event handlers are attached in Start and detached in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class csShopGem : csShopTabBase
{
	[SerializeField] protected UIScrollView _scroll = null;
	[SerializeField] protected UIGrid _grid = null;

	protected override void Start()
	{
		base.Start();

        GM.BuyCoin.evCompleteBuyPop += evCompleteBuy;
        GM.BuyCoin.evInvalidBuyPop += evInvalidBuy;
	}

	void OnDestroy()
	{
        GM.BuyCoin.evCompleteBuyPop -= evCompleteBuy;
        GM.BuyCoin.evInvalidBuyPop -= evInvalidBuy;
	}

	public override void Remove()
	{
		base.Remove();
	
		// Only children that carry csShopListItemBase are destroyed; any other children of the
		// grid stay.
		csShopListItemBase[] items = _grid.GetComponentsInChildren<csShopListItemBase>();
		foreach(csShopListItemBase item in items)
		{
			Destroy(item.gameObject);
		}
	}
	
	public override void Reload()
	{
		base.Reload();

		if(GM == null)
			return;

		sendGetCoinList();
	}

	public void OnSelectedGem()
	{
		UIButton currnetButton = UIButton.current;
		csShopGemListItem item = currnetButton.gameObject.GetComponent<csShopGemListItem>();
		
		// The checkAgeAndLimit gate runs before the in-progress test, so a rejected price returns
		// without touching the buyer.
		if (GameHandler.checkAgeAndLimit(item.CoinInfo.Price) == false)
			return;

		// 통신중이며 중첩 방지
		if(GM.BuyCoin.IsWorking)
			return;

		GM.BuyCoin.buyCoin(item.CoinInfo.Price, item.CoinInfo.CoinId);
	}
	
	IEnumerator LateReload()
	{
		// Destroy removes objects only at the end of a frame, so after this wait the items cleared
		// by Remove are gone before Reload adds new ones.
		yield return new WaitForSeconds(0.2f);
		Reload();
	}

	public void OnRepairHp()
	{
		ShopPage.RepairHp();
	}	

	public void OnRestore()
	{
		GM.BuyCoin.restore();
	}

	private void evCompleteBuy()
	{
		// An inactive tab ignores the event, so only the visible tab rebuilds its list.
		if(this.gameObject.activeSelf == false)
			return;

		Remove();
		StartCoroutine(LateReload());
		csBottomMessagePop.showMessage(csBottomMessagePop.IconType.None, csGameManager.GetString("IT000022"));
	}

	private void evInvalidBuy()
	{
		if(this.gameObject.activeSelf == false)
			return;

		Remove();
		StartCoroutine(LateReload());
	}

	private void sendGetCoinList()
	{
		string[] strParams = new string[]{};
		
		Func<csNetManager.Url_Type, string, bool> evSucc = receiveData;
		Func<csNetManager.Url_Type, string, bool> evFail = receiveErrorData;
		GM.NetMgr.SendPacket(strParams, csNetManager.Url_Type.ShopGetCoinAndGeneralItemList, this.gameObject, evSucc, evFail);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Null or empty replies return false. Any other reply returns true, even when the result
		// check fails and nothing is built.
		if(jsonStr == null || jsonStr.Equals(string.Empty))
			return false;

		JSONObject jsonObj = new JSONObject(jsonStr);
		
		if(jsoUtil.jsoResultCheck(jsonObj))
		{
			switch(type)
			{
				case csNetManager.Url_Type.ShopGetCoinAndGeneralItemList:
					int coinCount = jsoUtil.jsoIntRead(jsonObj, csConstantCode.RES_DATA, "coin_cnt");
					// Only the MONEY build caps the list. For example, with a cap of 6, a coin_cnt
					// of 9 shows the first 6 coins.
					if(C.kPROJECT == C.PROJECT.MONEY && C.SHOP_GEM_MAXCOUNT < coinCount)
					{
						coinCount = C.SHOP_GEM_MAXCOUNT;
					}

					for(int i = 0; i < coinCount; ++i)
					{
						string coinId = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "coin_id");
						string name = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "name");
						string price = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "price");
						string contents = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "contents");
						int sort = jsoUtil.jsoIntRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "sort");
						string payment_id = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "payment_id");
						// Any value other than exactly "Y" counts as no discount.
						bool discountFlag = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "discount_flag").Equals("Y");

						int cnt = jsoUtil.jsoIntRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "cnt");
						string type1 = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "type");
						string identity = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "identity");
						string thumbnail = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "thumbnail");
						string buying_limits = jsoUtil.jsoStringRead(jsonObj, csConstantCode.RES_DATA, "coin_list", i, "buying_limits");

						csCoinInfo info = new csCoinInfo(coinId, name, price, contents, payment_id, discountFlag, cnt, type1, identity, thumbnail, buying_limits);
						csShopGemListItem item = csShopGemListItem.GetItem(_grid.gameObject, info, OnSelectedGem);
						// The name carries the server's sort value padded to four digits, so sort
						// 7 gives "GemItem0007".
						item.name = "GemItem" + sort.ToString("0000");
						_grid.AddChild(item.gameObject.transform, false);
					}

					// Reposition lays out the newly added items, and the scroll view is then reset
					// to its start.
					_grid.Reposition();
					if(_scroll != null)
					{
						_scroll.ResetPosition();
					}
					break;
					
			}
		}

		return true;
	}
	
	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{	
		if(string.IsNullOrEmpty(jsonStr))
			return false;
		
		JSONObject jsonObj = new JSONObject(jsonStr);
		string msg = jsoUtil.jsoStringRead(jsonObj, "res_message");
		// The server's res_message is shown as-is in an OK popup, and returning true marks the
		// error as handled.
		csPopup.showPopupOK(string.Empty, string.Empty, msg, null, string.Empty);
		return true;
	}
}
