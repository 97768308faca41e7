/*
 * Runs one in-app coin purchase, or a recovery of already owned purchases, through Google billing,
 * then reports the store receipt to the game server. The popup is created by getObjectFromPrefab,
 * set up by Init and optionally setConsumeMode, and then drives itself. Awake shows the loading
 * overlay and initializes billing, and Start waits in androidReady until a billing-support
 * callback arrives. It then either queries one product and buys it, or queries every coin in state
 * R. Each successful store purchase is consumed at once, and its consume callback sends the
 * receipt to the server, where receiveData updates the coin balance and receiveBuyError retries or
 * fails; every ending path calls OnClose, which removes the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class csBuyCoin : csPopupComponentBase
{
	public enum BuyType
	{
		Normal,
		Fail,
	}

	/// <summary>
	/// Holds the arguments of the last charge request so receiveBuyError can resend them unchanged;
	/// it is cleared once the server answers with success or a readable error.
	/// </summary>
	private class PayInfo
	{
		string _payOrg;
		string _payEnc;
		string _payPayId;
		string _payItemId;
		string _payCoin;
		string _payPrice;
		string _payMarket;

		public PayInfo(string org, string enc, string payid, string itemid, string coin, string price, string market)
		{
			_payOrg = org;
			_payEnc = enc;
			_payPayId = payid;
			_payItemId = itemid;
			_payCoin = coin;
			_payPrice = price;
			_payMarket = market;
		}

		public string PayOrg { get { return _payOrg; } }
		public string PayEnc { get { return _payEnc; } }
		public string PayPayId { get { return _payPayId; } }
		public string PayItemId { get { return _payItemId; } }
		public string PayCoin { get { return _payCoin; } }
		public string PayPrice { get { return _payPrice; } }
		public string PayMarket { get { return _payMarket; } }
	}

	[SerializeField] UILabel _labelTitle;
	[SerializeField] UILabel _labelPrice;

	BuyType _type = BuyType.Normal;
	string _selectedCoinId;
	int _itemPrice;
	int _coinId;
	Dictionary<string, string> _buyDic;
	PayInfo _payInfo;

	/// <summary>
	/// Set by either billing-support callback, whether billing is supported or not; androidReady
	/// polls it each frame before starting anything.
	/// </summary>
	bool _isGooglePurcharseReady;
	bool _isGoogleSupport;
	/// <summary>
	/// Product id last passed to requestProductData; it becomes the purchase target when the
	/// inventory query returns no SKU details.
	/// </summary>
	string _buyProductId;
	/// <summary>
	/// When set, the popup buys nothing and only consumes products already owned, sending each one
	/// to the server as a purchase.
	/// </summary>
	bool _isConsumeMode;

	public delegate void ClosePop();
	public event ClosePop evClose;
	public delegate void CompleteBuyPop();
	public event CompleteBuyPop evCompleteBuyPop;
	public delegate void InvalidBuyPop();
	public event InvalidBuyPop evInvalidBuyPop;

	public void setConsumeMode()
	{
		_isConsumeMode = true;
	}

	/// <summary>
	/// Picks the prefab path from the current project; for a project not listed the path stays
	/// empty. The instance is parented under parent, scaled by 0.01 on x and y, pushed to local Z
	/// -30 and given panel depth 100.
	/// </summary>
	public static GameObject getObjectFromPrefab(GameObject parent)
	{
		string path = string.Empty;
		if (C.kPROJECT == C.PROJECT.THIEF)
			path = "Project/Thief/Prefabs/Common/BuyCoin";
		else if (C.kPROJECT == C.PROJECT.MONEY)
			path = "Project/Money/Prefabs/Common/BuyCoin";
		else if (C.kPROJECT == C.PROJECT.DETECT)
			path = "Project/Detect/Prefabs/Common/BuyCoin";
		else if (C.kPROJECT == C.PROJECT.DETECT2)
			path = "Project/Detect2/Prefabs/Common/BuyCoin";
		else if (C.kPROJECT == C.PROJECT.SUMATORI)
			path = "Project/Sumatori/Prefabs/Common/BuyCoin";

		GameObject item = Instantiate(Resources.Load(path), new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		if (item == null)
			MyDebug.Log("ERROR !!!! createInstance !!!!!!!!! item is null");

		item.transform.parent = parent.transform;
		item.transform.localScale = new Vector3(0.01f,0.01f,1f);
		csAssistFunc.LocalTransformSetZ(item.transform, -30f);
		item.GetComponent<UIPanel>().depth = 100;

		return item;
	}

	/// <summary>
	/// Panel alpha 0 keeps the popup invisible while the loading overlay from
	/// setTouchEnabled(false) covers the screen. Billing is initialized here, before Start begins
	/// waiting for its support callback.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		setTouchEnabled(false);

		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel != null)
			panel.alpha = 0f;

		_isGooglePurcharseReady = false;
		GoogleIAB.init(C.PUBLIC_KEY);
		GoogleIAB.enableLogging(C.isDEBUGMODE);
		GoogleIAB.setAutoVerifySignatures(true);
	}
	
	protected override void Start()
	{
		base.Start();

		// Init must run before Start because it sets _coinId; calling it right after
		// getObjectFromPrefab in the same frame is enough, since Start runs later. The price text
		// replaces the @d token in the localized template with the coin row's price.
		if (_labelPrice != null)
		{
			Dictionary<string, string> coinDic = GM.StrMgr.Coin.getDic(_coinId.ToString());
			if (coinDic != null)
				_labelPrice.text = csGameManager.GetString("IT000013").Replace("@d", coinDic["price"]);
			else
				_labelPrice.text = string.Empty;
		}

		StartCoroutine(androidReady());
	}

	/// <summary>
	/// The 0.1 second wait and the per-frame loop hold the purchase until billingSupportedEvent or
	/// billingNotSupportedEvent sets the ready flag; without them purchaseStart would read
	/// _isGoogleSupport while it is still false.
	/// </summary>
	IEnumerator androidReady()
	{
		yield return new WaitForSeconds(0.1f);
		while (!_isGooglePurcharseReady)
		{
			yield return null;
		}

		if (_isConsumeMode)
		{
			MyDebug.Log("CONSUME MODE");
			OnConsume();
		}
		else
		{
			OnBuy();
		}
	}

	public void Init(BuyType type, int itemPrice, int coinId)
	{
		_type = type;
		_itemPrice = itemPrice;
		_coinId = coinId;
	}

	/// <summary>
	/// Removes the loading overlay, then leaves through the base popup's OnBack; every success and
	/// failure path ends here.
	/// </summary>
	public void OnClose()
	{
		setTouchEnabled(true);
		OnBack();
	}

	public void OnConsume()
	{
		consumeStart();
	}

	public void OnBuy()
	{
		purchaseStart(_coinId);
	}

	/// <summary>
	/// These buttons ignore the coin given to Init and buy fixed coin keys, and only when GM allows
	/// a button action.
	/// </summary>
	public void OnBuy01()
	{
		if (!GM.checkEnableButtonAction())
			return;

		purchaseStart(900000);
	}

	public void OnBuy02()
	{
		if (!GM.checkEnableButtonAction())
			return;

		purchaseStart(900001);
	}

	public void OnBuy03()
	{
		if (!GM.checkEnableButtonAction())
			return;

		purchaseStart(900002);
	}

	/// <summary>
	/// In consume mode the failure is reported through evInvalidBuyPop, and the mode and the
	/// suspended-payment flag are reset without a popup. Otherwise a popup shows the message, and
	/// it is skipped when the message is empty.
	/// </summary>
	void showPopFail(string error)
	{
		if (_isConsumeMode)
		{
			MyDebug.Log("CONSUME FAIL");
			if (evInvalidBuyPop != null)
				evInvalidBuyPop();

			_isConsumeMode = false;
			PaymentChacker.IsSuspendedPayment = false;
		}
		else
		{
			MyDebug.Log("SHOW POP FAIL FAIL");
			if (!string.IsNullOrEmpty(error))
				csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, error);
		}

		OnClose();
	}

	/// <summary>
	/// Maps the store's product id back to its coin row and forwards the receipt: originalJson
	/// becomes org_data, the signature enc_data and the order id payment_id, along with the row's
	/// coin_id, cnt and price. With no matching row nothing is sent and the popup stays open.
	/// </summary>
	void showPopSuccess(string productIdentifier, string transactionIdentifier, string base64enc, string origin)
	{
		Dictionary<string, string> buyDic = GM.StrMgr.Coin.getDicWithPaymentId(productIdentifier);
		if (buyDic != null)
		{
			string coinId = buyDic["coin_id"];
			string cnt = buyDic["cnt"];
			string price = buyDic["price"];

			sendPaymentMarketItem(origin, base64enc, transactionIdentifier, coinId, cnt, price, GM.GameInfo.MargetTypeStr);
		}
		else
		{
			Debug.Log("WHAT!_!!???!?!?");
		}
	}

	void sendPurchaseLog()
	{
	}

	/// <summary>
	/// False draws the global loading overlay and true stops it.
	/// </summary>
	void setTouchEnabled(bool isEnable)
	{
		if (isEnable)
			GM.StopLoading();
		else
			GM.DrawLoading();
	}

	/// <summary>
	/// Collects the i_payment_id of every coin row whose state is R and queries the store inventory
	/// for them; owned ones are consumed in queryInventorySucceededEvent. With no such row it fails
	/// at once with ER000009.
	/// </summary>
	void consumeStart()
	{
		List<string> productIds = new List<string>();
		foreach (string key in GM.StrMgr.Coin.Dic.Keys)
		{
			Dictionary<string, string> coinDic = GM.StrMgr.Coin.getDic(key);
			if (coinDic != null)
			{
				if (coinDic["state"].Equals("R"))
				{
					productIds.Add(coinDic["i_payment_id"]);
				}
			}
		}

		if (productIds.Count > 0)
		{
			string[] ids = productIds.ToArray();
			foreach (string str in ids)
			{
				MyDebug.Log("requestProductData = " + str);
			}
			GoogleIAB.queryInventory(ids);
		}
		else
		{
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, GM.GetLocalStringFromXML("ER000009"));
			OnClose();
		}
	}

	/// <summary>
	/// Looks up the coin row keyed by the id's decimal text, so 900000 reads row "900000", and
	/// queries that row's a_payment_id. If billing is unsupported or the row is missing, a popup
	/// explains and the popup closes.
	/// </summary>
	void purchaseStart(int itemIdx)
	{
		if (GM.StrMgr.Coin == null)
			MyDebug.Log("COIN PARSER IS NULL");

		MyDebug.Log(itemIdx.ToString());

		Dictionary<string, string> buyDic = GM.StrMgr.Coin.getDic(itemIdx.ToString());
		if (buyDic != null)
		{
			if (_isGoogleSupport)
			{
				requestProductData(buyDic["a_payment_id"]);
			}
			else
			{
				csPopup.showPopup(ePOPUP_TYPE.OK, csGameManager.GetString("ER000006"), csGameManager.GetString("ER000007"));
				OnClose();
			}
		}
		else
		{
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, GM.GetLocalStringFromXML("ER000009"));
			OnClose();
		}
	}

	/// <summary>
	/// Queries a single product; the actual purchase starts in queryInventorySucceededEvent.
	/// </summary>
	void requestProductData(string productId)
	{
		_buyProductId = productId;

		string[] ids = { productId };
		MyDebug.Log("requestProductData = " + ids[0]);
		GoogleIAB.queryInventory(ids);
	}

	void purshcaseProduct(string productId)
	{
	}

	/// <summary>
	/// Subscriptions live only while the popup is enabled. OnDisable removes them with new
	/// delegates for the same methods on this instance, which compare equal to the ones added here.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += new Action(billingSupportedEvent);
		GoogleIABManager.billingNotSupportedEvent += new Action<string>(billingNotSupportedEvent);
		GoogleIABManager.queryInventorySucceededEvent += new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(queryInventorySucceededEvent);
		GoogleIABManager.queryInventoryFailedEvent += new Action<string>(queryInventoryFailedEvent);
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += new Action<string, string>(purchaseCompleteAwaitingVerificationEvent);
		GoogleIABManager.purchaseSucceededEvent += new Action<GooglePurchase>(purchaseSucceededEvent);
		GoogleIABManager.purchaseFailedEvent += new Action<string, int>(purchaseFailedEvent);
		GoogleIABManager.consumePurchaseSucceededEvent += new Action<GooglePurchase>(consumePurchaseSucceededEvent);
		GoogleIABManager.consumePurchaseFailedEvent += new Action<string>(consumePurchaseFailedEvent);
	}


	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= new Action(billingSupportedEvent);
		GoogleIABManager.billingNotSupportedEvent -= new Action<string>(billingNotSupportedEvent);
		GoogleIABManager.queryInventorySucceededEvent -= new Action<List<GooglePurchase>, List<GoogleSkuInfo>>(queryInventorySucceededEvent);
		GoogleIABManager.queryInventoryFailedEvent -= new Action<string>(queryInventoryFailedEvent);
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= new Action<string, string>(purchaseCompleteAwaitingVerificationEvent);
		GoogleIABManager.purchaseSucceededEvent -= new Action<GooglePurchase>(purchaseSucceededEvent);
		GoogleIABManager.purchaseFailedEvent -= new Action<string, int>(purchaseFailedEvent);
		GoogleIABManager.consumePurchaseSucceededEvent -= new Action<GooglePurchase>(consumePurchaseSucceededEvent);
		GoogleIABManager.consumePurchaseFailedEvent -= new Action<string>(consumePurchaseFailedEvent);
	}

	void billingSupportedEvent()
	{
		MyDebug.Log("billingSupportedEvent");
		_isGoogleSupport = true;
		_isGooglePurcharseReady = true;
	}

	/// <summary>
	/// Every owned purchase returned is consumed first, in both modes, so its consume callback
	/// sends it to the server. In consume mode an empty list means nothing to recover and fails
	/// with ER000010. Otherwise only the first SKU is bought, since the loop breaks after one; with
	/// no SKU details it falls back to _buyProductId.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		MyDebug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

		if (purchases.Count > 0)
		{
			string[] needConsumeIds = new string[purchases.Count];
			for (int i = 0; i < purchases.Count; i++)
			{
				needConsumeIds[i] = purchases[i].productId;
			}
			GoogleIAB.consumeProducts(needConsumeIds);
		}

		if (_isConsumeMode)
		{
			if (purchases.Count == 0)
			{
				showPopFail(GM.GetLocalStringFromXML("ER000010"));
			}
		}
		else
		{
			if (skus.Count > 0)
			{
				foreach (var sku in skus)
				{
					PaymentChacker.IsSuspendedPayment = true;
					GoogleIAB.purchaseProduct(sku.productId);
					break;
				}
			}
			else if (_buyProductId != null)
			{
				MyDebug.Log("purchase idididid = " + _buyProductId);
				PaymentChacker.IsSuspendedPayment = true;
				GoogleIAB.purchaseProduct(_buyProductId);
			}
			else
			{
				showPopFail(GM.GetLocalStringFromXML("ER000010"));
			}
		}
	}

	/// <summary>
	/// Consuming right after the purchase lets the product be bought again; the server report waits
	/// for the consume callback.
	/// </summary>
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		MyDebug.Log("purchaseSucceededEvent: " + purchase);
		GoogleIAB.consumeProduct(purchase.productId);
	}

	/// <summary>
	/// Clears the suspended-payment flag, which was set before purchaseProduct, once the receipt is
	/// on its way to the server.
	/// </summary>
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		MyDebug.Log("consumePurchaseSucceededEvent: " + purchase);
		showPopSuccess(purchase.productId, purchase.orderId, purchase.signature, purchase.originalJson);
		PaymentChacker.IsSuspendedPayment = false;
	}

	/// <summary>
	/// Setting the ready flag also releases androidReady, which then still calls OnConsume or OnBuy
	/// after this failure.
	/// </summary>
	void billingNotSupportedEvent(string error)
	{
		MyDebug.Log("billingNotSupportedEvent: " + error);
		_isGoogleSupport = false;
		_isGooglePurcharseReady = true;
		showPopFail(GM.GetLocalStringFromXML("ER000009"));
	}

	void queryInventoryFailedEvent(string error)
	{
		MyDebug.Log("queryInventoryFailedEvent: " + error);
		showPopFail(GM.GetLocalStringFromXML("ER000009"));
	}

	void purchaseFailedEvent(string error, int response)
	{
		MyDebug.Log("purchaseFailedEvent: " + error);
		showPopFail(GM.GetLocalStringFromXML("ER000013"));
	}

	void consumePurchaseFailedEvent(string error)
	{
		MyDebug.Log("consumePurchaseFailedEvent: " + error);
		showPopFail(GM.GetLocalStringFromXML("ER000013"));
	}

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		MyDebug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}

	/// <summary>
	/// Replaces the stored PayInfo before sending, so a retry always resends the latest receipt.
	/// </summary>
	void sendPaymentMarketItem(string org, string enc, string payid, string itemid, string coin, string price, string market)
	{
		_payInfo = null;
		_payInfo = new PayInfo(org, enc, payid, itemid, coin, price, market);

		string[] parameter = { "org_data", org,
			"enc_data", enc,
			"payment_id", payid,
			"item_id", itemid,
			"coin", coin,
			"price", price,
			"market", market };
		GM.NetMgr.SendPacket(parameter, csNetManager.Url_Type.PaymentChargeCoin, this.gameObject, receiveData, receiveBuyError, null);
	}

	/// <summary>
	/// Returns false only for an empty response. On a passing result check it acknowledges the
	/// payment in the background with market, payment_id and idx. It then sets the coin total to
	/// paid plus free coins, so my_coin 100 and free_coin 20 give 120, notifies listeners and
	/// closes. A failing check leaves both the state and the popup as they are.
	/// </summary>
	bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
			return false;  // network error

		JSONObject jso = new JSONObject(jsonStr);

		if (jsoUtil.jsoResultCheck(jso))
		{
			string market = jsoUtil.jsoStringRead(jso, "res_data", "market");
			string paymentId = jsoUtil.jsoStringRead(jso, "res_data", "payment_id");
			string idx = jsoUtil.jsoStringRead(jso, "res_data", "idx");
			string price = jsoUtil.jsoStringRead(jso, "res_data", "price");
			string age = jsoUtil.jsoStringRead(jso, "res_data", "age");
			int paypossible = jsoUtil.jsoIntRead(jso, "res_data", "paypossible");
			string[] parameter =  { "market", market,
				"payment_id", paymentId,
				"idx", idx
			};
			GM.NetMgr.SendBackgroundPacket(parameter, csNetManager.Url_Type.PaymentResponseCoin, null, null, null);
			
			int my = jsoUtil.jsoIntRead(jso, "res_data", "my_coin");
			int free = jsoUtil.jsoIntRead(jso, "res_data", "free_coin");
			string freeExpDate = jsoUtil.jsoStringRead(jso, "res_data", "free_coin_expire_date");
			GM.GameInfo.StatusInfo.Coin = my + free;
			GM.GameInfo.StatusInfo.FreeCoinExpireDate = freeExpDate;
			GM.GameInfo.UserInfo.Age = age;
			GM.GameInfo.UserInfo.PayPossibleLimit = paypossible;

			csGameManager.SendEvent("kobcoinrefresh");

			_payInfo = null;
			if (evCompleteBuyPop != null)
				evCompleteBuyPop();

			OnClose();
		}

		return true;
	}

	/// <summary>
	/// A non-Error type with a body is a server rejection, so its res_message is shown and the
	/// popup closes. Otherwise, while a request is stored, the same request is sent again, and no
	/// limit on retries is kept here. With nothing stored, the generic CM00036 message ends the
	/// flow.
	/// </summary>
	bool receiveBuyError(csNetManager.Url_Type type, string errorMessage)
	{
		if (type != csNetManager.Url_Type.Error && errorMessage != null && !errorMessage.Equals(string.Empty))
		{
			JSONObject jso = new JSONObject(errorMessage);

			if (evInvalidBuyPop != null)
				evInvalidBuyPop();

			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, jsoUtil.jsoStringRead(jso, "res_message"));

			_payInfo = null;
			OnClose();
		}
		else if (_payInfo != null)
		{
			sendPaymentMarketItem(_payInfo.PayOrg, _payInfo.PayEnc, _payInfo.PayPayId, _payInfo.PayItemId, _payInfo.PayCoin, _payInfo.PayPrice, _payInfo.PayMarket);
		}
		else
		{
			if (evInvalidBuyPop != null)
				evInvalidBuyPop();

			_payInfo = null;
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM00036"));
			OnClose();
		}

		return true;
	}

	/// <summary>
	/// Drops the evClose and evCompleteBuyPop listeners when the popup is destroyed.
	/// </summary>
	void OnDestroy()
	{
		evClose = null;
		evCompleteBuyPop = null;
	}
}
