/*
 * Item tab of the shop: Reload requests the same shop list the gem tab uses and passes the reply
 * to the parser for the current project build. Each parser adds one list item per entry to the
 * grid. In the MONEY build, tapping an item opens a detail popup and buys coins; in other builds
 * it goes to ShopPage.BuyItem. After a completed coin purchase, the MONEY build plays an unlock
 * animation on matching locked items and switches to the story map 1.5 seconds later. The
 * buy-complete handler is attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class csShopItem : csShopTabBase {
	[SerializeField] protected UIScrollView _scroll = null;
	[SerializeField] protected UIGrid _grid = null;

	protected override void Start()
	{
		base.Start();
		// Only purchase completion is handled; this tab does not subscribe to the invalid-purchase
		// event.
		GM.BuyCoin.evCompleteBuyPop += evBuyedCoin;
	}

	void OnDestroy()
	{
		GM.BuyCoin.evCompleteBuyPop -= evBuyedCoin;
	}

	public override void Remove()
	{
		base.Remove();
	
		// Only children with csShopListItemBase are destroyed. Destroy takes effect at the end of
		// the frame, so they still count as children until then.
		csShopListItemBase[] items = _grid.GetComponentsInChildren<csShopListItemBase>();
		foreach(csShopListItemBase item in items)
		{
			Destroy(item.gameObject);
		}
	}
	
	public override void Reload()
	{
		// With GM null, nothing is requested and the grid keeps its current items.
		if(GM == null)
			return;

		sendGetGeneralItemList();
	}	

	public void OnSelectedItem()
	{
		UIButton currnetButton = UIButton.current;
		csShopItemListItem item = currnetButton.gameObject.GetComponent<csShopItemListItem>();
		// UIButton.current is the button whose click is being handled, so this works only as a
		// click callback on an object carrying csShopItemListItem.
		csItemInfo itemInfo = item.ItemInfo;

		if(C.kPROJECT == C.PROJECT.MONEY)
		{
			csShopItemDetailPopup popup = csShopItemDetailPopup.showPopup(itemInfo);
			// This handler buys with the item's coin amount and its sale id parsed as an integer,
			// then closes the popup. In the MONEY build, that sale id was filled from coin_id by
			// parsingListMoney.
			popup.evShopItemDetailPopupBuy += (csShopItemDetailPopup itemDetailPopup) =>
			{
				GM.BuyCoin.buyCoin(itemDetailPopup.ItemInfo.Coin, csAssistFunc.ToInt(itemDetailPopup.ItemInfo.SaleId));
				popup.OnClose();
			};
		}
		else
		{
			// Outside MONEY, buying is left entirely to ShopPage, using the selected item's info.
			ShopPage.BuyItem(itemInfo);
		}
	}
	
	private void evBuyedCoin()
	{
		if(C.kPROJECT == C.PROJECT.MONEY)
		{
			Transform[] items = _grid.GetChildList().ToArray();
			foreach(Transform itemTransform in items)
			{
				csShopItemListItem item = itemTransform.GetComponent<csShopItemListItem>();
				// Items in status No for which IsHaveRecommandCoin reports true start the unlock
				// animation. Other items, and children without the component, are skipped.
				if(item != null && item.ItemInfo.ItemStatus == csItemInfo.ItemStatusTypes.No)
				{
					if(csRecommandCoinMoneyPopup.IsHaveRecommandCoin(C.GM(), item.ItemInfo.SaleId) == true)
					{
						item.startOpenLockAnimation();
					}
				}
			}

			// The scene change is scheduled after the loop, whether or not any item matched.
			StartCoroutine(test());
		}
	}

	private IEnumerator test()
	{
		// During this wait, the unlock animations started above can run before the scene changes.
		yield return new WaitForSeconds(1.5f);
		GM.MoveScene(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());
	}
	
	private void sendGetGeneralItemList()
	{
		// The request carries no parameters; the response type is matched again in receiveData.
		string[] strParams = new string[]{};
		
		Func<csNetManager.Url_Type, string, bool> evSucc = receiveData;
		Func<csNetManager.Url_Type, string, bool> evFail = receiveErrorData;
		GM.NetMgr.SendPacket(strParams, csNetManager.Url_Type.ShopGetCoinAndGeneralItemList, this.gameObject, evSucc, evFail);
	}
	
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Null or empty replies return false. Any other reply returns true, whether or not the
		// result check passes or a parser runs.
		if(jsonStr == null || jsonStr.Equals(string.Empty))
			return false;
		
		JSONObject jsonObj = new JSONObject(jsonStr);
		
		if(jsoUtil.jsoResultCheck(jsonObj))
		{
			switch(type)
			{
				case csNetManager.Url_Type.ShopGetCoinAndGeneralItemList:
					// SUMATORI shares the DETECT2 parser, and a build outside these five projects
					// builds no items.
					if(C.kPROJECT == C.PROJECT.DETECT)
					{
						parsingListDetect(jsonObj);
					}
					else if(C.kPROJECT == C.PROJECT.DETECT2)
					{
						parsingListDetect2(jsonObj);
					}
					else if(C.kPROJECT == C.PROJECT.SUMATORI)
					{
						parsingListDetect2(jsonObj);
					}
					else if(C.kPROJECT == C.PROJECT.MONEY)
					{
						parsingListMoney(jsonObj);
					}
					else if(C.kPROJECT == C.PROJECT.THIEF)
					{
						parsingListThief(jsonObj);
					}
					
					break;
					
			}
		}
		
		return true;
	}

	private void parsingListDetect(JSONObject jso)
	{
		// Each parser loads this same prefab path and attaches each new item under this object
		// before the grid adopts it.
		string ITEM_PREFAB_PATH = C.STR_PATH_PREFABS_PROJECT + "/Shop/ShopItemListItem";

		int itemCount = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items_cnt");
		// All three branches apply the same cap, so with a cap of 10, an items_cnt of 14 shows the
		// first 10. This parser runs only in the DETECT build, so only the first branch can match.
		if(C.kPROJECT == C.PROJECT.DETECT)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI)  // 서버에서 보내주고있는데 2개를 보여주니 여긴 막아봄
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		
		for(int i = 0; i < itemCount; ++i)
		{
			string saleId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "sale_id");
			string itemId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_id");
			string kind = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "kind");
			string category = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "category");
			string name = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "name");
			string contents = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "contents");
			int cnt = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "cnt");
			string thumbnail = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "thumbnail");
			int coin = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "coin");
			// Only the exact string "Y" marks a discount.
			bool discountFlag = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "discount_flag").Equals("Y");
			string itemStatus = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_status");
			string identity = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "identity");
			
			csItemInfo itemInfo = new csItemInfo(saleId, itemId, kind, category, name, contents, cnt, thumbnail, coin, discountFlag, itemStatus, identity);
			csShopItemListItem item = csAssistFunc.LoadResObj(this.gameObject, ITEM_PREFAB_PATH).GetComponent<csShopItemListItem>();
			// Names use the loop index, not a server sort value, so the fourth entry is
			// "ItemItem0003" and order follows the server's array.
			item.name = "ItemItem" + i.ToString("0000");
			item.Init(itemInfo);
			item.AddOnclick(OnSelectedItem);
			// Each item joins the grid here; the layout itself is computed once, by Reposition
			// after the loop.
			_grid.AddChild(item.gameObject.transform, false);
		}
		
		_grid.Reposition();
		if(_scroll != null)
		{
			_scroll.ResetPosition();
		}
	}

	/// <summary>
	/// Parses the same way as parsingListDetect, but runs for the DETECT2 and SUMATORI builds, so
	/// the cap comes from the second or third branch.
	/// </summary>
	private void parsingListDetect2(JSONObject jso)
	{
		string ITEM_PREFAB_PATH = C.STR_PATH_PREFABS_PROJECT + "/Shop/ShopItemListItem";
		
		int itemCount = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items_cnt");
		if(C.kPROJECT == C.PROJECT.DETECT)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI) // 서버에서 보내주고있는데 2개를 보여주니 여긴 막아봄
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		
		for(int i = 0; i < itemCount; ++i)
		{
			string saleId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "sale_id");
			string itemId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_id");
			string kind = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "kind");
			string category = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "category");
			string name = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "name");
			string contents = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "contents");
			int cnt = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "cnt");
			string thumbnail = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "thumbnail");
			int coin = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "coin");
			bool discountFlag = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "discount_flag").Equals("Y");
			string itemStatus = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_status");
			string identity = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "identity");
			
			csItemInfo itemInfo = new csItemInfo(saleId, itemId, kind, category, name, contents, cnt, thumbnail, coin, discountFlag, itemStatus, identity);
			csShopItemListItem item = csAssistFunc.LoadResObj(this.gameObject, ITEM_PREFAB_PATH).GetComponent<csShopItemListItem>();
			item.name = "ItemItem" + i.ToString("0000");
			item.Init(itemInfo);
			item.AddOnclick(OnSelectedItem);
			_grid.AddChild(item.gameObject.transform, false);
		}
		
		_grid.Reposition();
		if(_scroll != null)
		{
			_scroll.ResetPosition();
		}
	}

	/// <summary>
	/// Reads the list the same way, but takes both the sale id and the item id from coin_id and
	/// replaces the server's item_status. It runs only in the MONEY build, so none of the caps
	/// below apply and every entry up to items_cnt is shown.
	/// </summary>
	private void parsingListMoney(JSONObject jso)
	{
		string ITEM_PREFAB_PATH = C.STR_PATH_PREFABS_PROJECT + "/Shop/ShopItemListItem";
		
		int itemCount = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items_cnt");
		if(C.kPROJECT == C.PROJECT.DETECT)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI) // 서버에서 보내주고있는데 2개를 보여주니 여긴 막아봄
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		
		for(int i = 0; i < itemCount; ++i)
		{
			string saleId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "coin_id");
			string itemId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "coin_id");
			string kind = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "kind");
			string category = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "category");
			string name = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "name");
			string contents = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "contents");
			int cnt = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "cnt");
			string thumbnail = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "thumbnail");
			int coin = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "coin");
			bool discountFlag = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "discount_flag").Equals("Y");
			string itemStatus = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_status");
			string identity = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "identity");
			
			// Status becomes "P" when IsHaveRecommandCoin reports true for this coin id, and "Y"
			// otherwise.
			bool isHave = csRecommandCoinMoneyPopup.IsHaveRecommandCoin(C.GM(), saleId);
			if(isHave == true)
				itemStatus = "P";
			else
				itemStatus = "Y";

			csItemInfo itemInfo = new csItemInfo(saleId, itemId, kind, category, name, contents, cnt, thumbnail, coin, discountFlag, itemStatus, identity);
			csShopItemListItem item = csAssistFunc.LoadResObj(this.gameObject, ITEM_PREFAB_PATH).GetComponent<csShopItemListItem>();
			item.name = "ItemItem" + i.ToString("0000");
			item.Init(itemInfo);
			item.AddOnclick(OnSelectedItem);
			_grid.AddChild(item.gameObject.transform, false);
		}
		if(_scroll != null)
		{
			_scroll.ResetPosition();
		}
	}

	/// <summary>
	/// Runs only in the THIEF build, so items_cnt is used without a cap. Like parsingListMoney, it
	/// reads both ids from coin_id, but it keeps the server's item_status.
	/// </summary>
	private void parsingListThief(JSONObject jso)
	{
		string ITEM_PREFAB_PATH = C.STR_PATH_PREFABS_PROJECT + "/Shop/ShopItemListItem";
		
		int itemCount = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items_cnt");
		if(C.kPROJECT == C.PROJECT.DETECT)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI) // 서버에서 보내주고있는데 2개를 보여주니 여긴 막아봄
		{
			if(C.SHOP_ITEM_MAXCOUNT < itemCount)
			{
				itemCount = C.SHOP_ITEM_MAXCOUNT;
			}
		}
		
		for(int i = 0; i < itemCount; ++i)
		{
			string saleId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "coin_id");
			string itemId = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "coin_id");
			string kind = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "kind");
			string category = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "category");
			string name = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "name");
			string contents = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "contents");
			int cnt = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "cnt");
			string thumbnail = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "thumbnail");
			int coin = jsoUtil.jsoIntRead(jso, csConstantCode.RES_DATA, "items", i, "coin");
			bool discountFlag = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "discount_flag").Equals("Y");
			string itemStatus = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "item_status");
			string identity = jsoUtil.jsoStringRead(jso, csConstantCode.RES_DATA, "items", i, "identity");

			csItemInfo itemInfo = new csItemInfo(saleId, itemId, kind, category, name, contents, cnt, thumbnail, coin, discountFlag, itemStatus, identity);
			csShopItemListItem item = csAssistFunc.LoadResObj(this.gameObject, ITEM_PREFAB_PATH).GetComponent<csShopItemListItem>();
			item.name = "ItemItem" + i.ToString("0000");
			item.Init(itemInfo);
			item.AddOnclick(OnSelectedItem);
			_grid.AddChild(item.gameObject.transform, false);
		}
		
		// Reposition lays out the added items, and then the scroll view returns to its start.
		_grid.Reposition();
		if(_scroll != null)
		{
			_scroll.ResetPosition();
		}
	}
	
	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{	
		// An error reply with a body shows its res_message in an OK popup and returns true; an
		// empty body returns false and shows nothing.
		if(string.IsNullOrEmpty(jsonStr))
			return false;
		
		JSONObject jsonObj = new JSONObject(jsonStr);
		string msg = jsoUtil.jsoStringRead(jsonObj, "res_message");
		csPopup.showPopupOK(string.Empty, string.Empty, msg, null, string.Empty);
		return true;
	}


}
