/*
 * Shop screen with gem and item tabs. Init shows the page for the starting tab; SelectTab swaps
 * pages, clears both tab contents, reloads the new one and brings its tab button to the front.
 * BuyItem is the purchase entry point for item details: the MONEY build passes price and sale id
 * to GM.BuyCoin, other builds check the coin balance, confirm, and send a buy request chosen by
 * the item's Identity. receiveData and receiveErrorData turn server replies into popups, closing
 * the current detail popup and rebuilding the item tab after a success.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


//--------------------------------------------------------------------------------
/// <summary>
/// ショップタブ
/// </summary>
//--------------------------------------------------------------------------------
public class csShopPage : csFullSCComponentBase
{
	//=========================================================================
	// Variable.
	//=========================================================================
	private csShop.ShopPageTab _selectedTab;
	

	/// <summary>
	/// Pages are indexed by the integer value of csShop.ShopPageTab, so their order must follow
	/// that enum.
	/// </summary>
	[SerializeField] private UIButton[] _buttons;
	[SerializeField] private GameObject[] _pages;
	
	[SerializeField] private csShopGem _shopGem;
	[SerializeField] private csShopItem _shopItem;
	
	[SerializeField] private UISprite _spriteBtnGem;
	[SerializeField] private UISprite _spriteSetItem;

	[SerializeField] private csStoryHPLabelCount _labelHPCount;
	/// <summary>
	/// The selected tab's sprite gets depth 11 and the other 9, drawing the selected one on top.
	/// </summary>
	private const int kDEPTH_BTN_FRONT			= 11;
	private const int kDEPTH_BTN_BACK			= 9;
	private const string kSPRITENAME_GEM_ON		= "tab_shop_gem_on";
	private const string kSPRITENAME_GEM_OFF	= "tab_shop_gem_off";
	// セットアイテムorモノクル
	public static string kSPRITENAME_SETITEM_ON { get { return C.kPROJECT == C.PROJECT.THIEF   ? "tab_shop_set_on"
															  : C.kPROJECT == C.PROJECT.MONEY   ? "tab_shop_set_on" 
                                                              : C.kPROJECT == C.PROJECT.DETECT  ? "tab_shop_loupe_on"
															  : C.kPROJECT == C.PROJECT.DETECT2 ? "tab_shop_loupe_on"
															  : C.kPROJECT == C.PROJECT.SUMATORI ? "tab_shop_loupe_on"
															  : string.Empty; } }
	/// <summary>
	/// Both properties pick set-item or loupe tab sprites by C.kPROJECT and return an empty string
	/// for any project not listed.
	/// </summary>
	public static string kSPRITENAME_SETITEM_OFF { get { return C.kPROJECT == C.PROJECT.THIEF   ? "tab_shop_set_off"
															   : C.kPROJECT == C.PROJECT.MONEY   ? "tab_shop_set_off" 
                                                               : C.kPROJECT == C.PROJECT.DETECT  ? "tab_shop_loupe_off"
															   : C.kPROJECT == C.PROJECT.DETECT2 ? "tab_shop_loupe_off"
															   : C.kPROJECT == C.PROJECT.SUMATORI ? "tab_shop_loupe_off"
															   : string.Empty; } }
	
	//=========================================================================
	protected override void Start()
	{
		base.Start();
		
		csMoveSceneAnimation.FadeInAlpha(null);

	}
	
	//=========================================================================
	public	void	Init(csShop.ShopPageTab tab)
	{
		// Unlike SelectTab, Init neither clears nor reloads tab contents nor touches the tab
		// buttons; only pages whose state differs are toggled, so tab value 1 activates page 1 and
		// deactivates the rest.
		_selectedTab = tab;
		var pageIndex = (int)tab;
		for (int i = 0; i < _pages.Length; i++)
		{
			var isEnable = (i == pageIndex);
			if (_pages[i].activeSelf != isEnable) _pages[i].SetActive(isEnable);
		}
	}
	
	//=========================================================================
	public	void	SelectTab(csShop.ShopPageTab tab)
	{
		// Page swap and reload run only on an actual change; reselecting the current tab still
		// refreshes the tab buttons below.
		if (_selectedTab != tab)
		{
			for (int i = 0; i < _pages.Length; ++i)
			{
				_pages[i].SetActive(i == (int)tab);
			}
			
			// Both tabs are cleared before only the chosen one is reloaded.
			if (_shopGem != null) { _shopGem.Remove(); }
			if (_shopItem != null) { _shopItem.Remove(); }
			
			switch (tab)
			{
				case csShop.ShopPageTab.Gem:	_shopGem.Reload();	break;
				case csShop.ShopPageTab.Item: 	_shopItem.Reload(); break;
			}
			
			_selectedTab = tab;
		}
		
		// タブの前後を切り替える.
		if (_spriteBtnGem != null && _spriteSetItem != null)
		{
			// Tab value zero is treated as the gem tab, any other value as the item tab.
			if (tab == 0)
			{
				// ジェムタブを主役(前)とする.
				_spriteBtnGem.depth					= kDEPTH_BTN_FRONT;
				_spriteSetItem.depth				= kDEPTH_BTN_BACK;

				_spriteBtnGem.spriteName									= kSPRITENAME_GEM_ON;
				_spriteBtnGem.gameObject.GetComponent<UIButton>().normalSprite	= kSPRITENAME_GEM_ON;
				
				_spriteSetItem.spriteName									= kSPRITENAME_SETITEM_OFF;
				_spriteSetItem.gameObject.GetComponent<UIButton>().normalSprite	= kSPRITENAME_SETITEM_OFF;
			}
			else
			{
				// アイテムタブを主役(前)とする.
				_spriteBtnGem.depth					= kDEPTH_BTN_BACK;
				_spriteSetItem.depth				= kDEPTH_BTN_FRONT;
				
				_spriteBtnGem.spriteName									= kSPRITENAME_GEM_OFF;
				_spriteBtnGem.gameObject.GetComponent<UIButton>().normalSprite	= kSPRITENAME_GEM_OFF;
				
				_spriteSetItem.spriteName									= kSPRITENAME_SETITEM_ON;
				_spriteSetItem.gameObject.GetComponent<UIButton>().normalSprite	= kSPRITENAME_SETITEM_ON;
			}
		}
	}
	
	//=========================================================================
	public	void	BuyItem(csItemInfo info)
	{
		// The MONEY build skips the balance check and confirmation, passing the price and SaleId
		// converted by csAssistFunc.ToInt.
		if (C.kPROJECT == C.PROJECT.MONEY) {
			GM.BuyCoin.buyCoin(info.Coin, csAssistFunc.ToInt(info.SaleId));
		} else {
			// コインチェック.
			if (GM.GameInfo.StatusInfo.Coin < info.Coin)
			{
				// "@d" becomes the current balance; the yes callback moves to the gem tab and
				// closes any open detail popup, and the other button has no callback.
				string msg		= csGameManager.GetString("SH000013").Replace("@d", GM.GameInfo.StatusInfo.Coin.ToString());
				string btnYes	= csGameManager.GetString("SH000014");
				string btnNo	= csGameManager.GetString("SH000015");

				csPopup.showPopupYESNO(
					string.Empty, 
					string.Empty, 
					msg, 
					new csPopup.PopupActionYes( (string key) => {
						SelectTab(csShop.ShopPageTab.Gem);
						
						if (csShopItemDetailPopup.current != null)
						{
							csShopItemDetailPopup.current.OnClose();
						}
					} ), 
					null, 
					btnYes, 
					btnNo);
			}
			else
			{
				// "@s" becomes the item name, "@d1" the balance and "@d2" the balance after
				// purchase: 500 coins and a price of 120 give 500 and 380. The balance itself
				// isn't changed here.
				string msg		= csGameManager.GetString("SH000016").Replace("@s", info.Name);
				msg				= msg.Replace("@d1", GM.GameInfo.StatusInfo.Coin.ToString());
				msg				= msg.Replace("@d2", (GM.GameInfo.StatusInfo.Coin - info.Coin).ToString());

				string phrase	= csGameManager.GetString("SH000017");
				string okBtn	= csGameManager.GetString("SH000018");

				csPopup.showPopupYESNO(
					string.Empty, 
					string.Empty, 
					msg, 
					new csPopup.PopupActionYes((string key) => {
						sendBuy(info);
					}), 
					null, 
					phrase, 
					okBtn);
			}
		}
	}

	//=========================================================================
	public	void	RepairHp()
	{
		// When repairHp completes, the HP countdown label is pointed at the next recovery time and
		// its display reset.
		GameHandlerMoney.repairHp( false, ()=>{
			_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
			_labelHPCount.resetLabelStats();
		});
	}
	
	public	void	OnTabGem()
	{
		SelectTab(csShop.ShopPageTab.Gem);
	}
	
	public	void	OnTabItem()
	{
		SelectTab(csShop.ShopPageTab.Item);
	}
	
	public	void	OnMovieItem()
	{
	}
	
	public	void	OnPrev()
	{
		csMoveSceneAnimation.FadeOutAlpha( ( csMoveSceneAnimation anim )=>
		{
			GM.MovePrevScene();
		} );
	}
	
	#region 通信

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 購入リクエストを送信する
	/// </summary>
	/// <param name="info">購入するアイテム</param>
	//--------------------------------------------------------------------------------
	private	void	sendBuy(csItemInfo info)
	{
		// Identity values other than these three send nothing.
		switch	(info.Identity)
		{
			case csItemInfo.kIdentity.General:	sendBuyGeneralItem(info);	break;
			case csItemInfo.kIdentity.Direct:	sendBuyDirectItem(info);	break;
			case csItemInfo.kIdentity.Package:	sendBuyPackageItem(info);	break;
		}
	}
	
	//=========================================================================
	private void	sendBuyGeneralItem(csItemInfo info)
	{
		// All three senders post sale_id, item_id and a count of 1; only the URL type differs,
		// which receiveData uses to recognise the reply.
		string[] param = {
			"sale_id",info.SaleId,
			"item_id",info.ItemId,
			"cnt",		"1",
		};
		GM.NetMgr.SendPacket( param,  csNetManager.Url_Type.ShopBuyGeneralItem, gameObject, receiveData, receiveErrorData  );
	}
	
	//=========================================================================
	private void	sendBuyDirectItem(csItemInfo info)
	{
		string[] param = {
			"sale_id",info.SaleId,
			"item_id",info.ItemId,
			"cnt",		"1",
		};
		GM.NetMgr.SendPacket( param,  csNetManager.Url_Type.ShopBuyDirectItem, gameObject, receiveData, receiveErrorData  );
	}
	
	//=========================================================================
	private void	sendBuyPackageItem(csItemInfo info)
	{
		string[] param = {
			"sale_id",info.SaleId,
			"item_id",info.ItemId,
			"cnt",		"1",
		};
		GM.NetMgr.SendPacket( param,  csNetManager.Url_Type.ShopBuyPackageItem, gameObject, receiveData, receiveErrorData );
	}
	//=========================================================================
	// Response.
	//=========================================================================
	private bool	receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// json文字列チェック
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return	false;
		}
		
		// jsonデータ作成
		JSONObject	jsoData = new JSONObject(jsonStr);
		
		if (jsoUtil.jsoResultCheck(jsoData) == true) // データの正常性をチェック
		{
			switch	(type)
			{
				case csNetManager.Url_Type.ShopBuyGeneralItem:
				case csNetManager.Url_Type.ShopBuyDirectItem:
				case csNetManager.Url_Type.ShopBuyPackageItem:
					// Each buy type updates the shared parameters from the reply, shows the
					// server's paid_message or the SH000019 fallback, closes the open detail popup
					// and rebuilds the item tab with Remove then Reload.
					csGameManager.jsoParsingDirectItemCommonParameter(jsoData);	// ダイレクトアイテムの共通パラメータ.
					
					string msg		=  jsoUtil.jsoStringRead(jsoData, "res_data", "paid_message");
					
					if (string.IsNullOrEmpty(msg))
					{
						msg				= csGameManager.GetString("SH000019");
					}

					csPopup.showPopupOK(string.Empty, string.Empty, msg);

					if (csShopItemDetailPopup.current != null)
					{
						csShopItemDetailPopup.current.OnClose();
					}

					_shopItem.Remove();
					_shopItem.Reload();

					break;
			}
		}
		// true is returned even when the result check fails, in which case nothing is shown.
		return	true;
	}
	
	//=========================================================================
	private bool	receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		
		JSONObject	jsoData = new JSONObject(jsonStr);
		// The server's res_message is shown as it is; a null or empty reply returns false with no
		// popup.
		string		msg		= jsoUtil.jsoStringRead(jsoData, "res_message");
		
		csPopup.showPopupOK(string.Empty, string.Empty, msg, null, string.Empty);
		
		return true;
	}
	#endregion
}
