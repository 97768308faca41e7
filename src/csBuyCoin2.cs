/*
 * Runs in-app coin and item purchases on Android through the Prime31 GoogleIAB plugin and reports
 * each completed purchase to the game server. The public entry points buyCoin, consumeRetry,
 * restore and requestItemList set mode flags and call startProc. startProc shows the loading lock,
 * initialises billing if needed, and starts androidReady, which waits for a billing callback and
 * then takes the consume, item-list or buy path. Each path ends in a queryInventory call, and
 * queryInventorySucceededEvent uses the flags and the owned purchases to consume, restore,
 * purchase or fail. Completed purchases are stored in PaymentChacker and sent with
 * sendPaymentMarketItem or sendPaymentNonConsumable; the response handlers update player status,
 * raise the popup events and call endProc to release the lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prime31;
using System;

/// <summary>
/// One instance drives one purchase flow at a time. The mode flags below are shared by every
/// callback, so a new entry-point call while IsWorking is true rewrites the state of the running
/// flow.
/// </summary>
public class csBuyCoin2 : MonoBehaviour
{
    public delegate void ClosePop();

    public event ClosePop evClose;

    public delegate void CompleteBuyPop();

    /// <summary>
    /// Raised after the server accepts a payment, except for non-consumable responses in restore
    /// mode, which go to the restore manager instead.
    /// </summary>
    public event CompleteBuyPop evCompleteBuyPop;

    public delegate void InvalidBuyPop();

    /// <summary>
    /// Raised on failure paths, and also when a restore ends, whether or not it succeeded.
    /// </summary>
    public event InvalidBuyPop evInvalidBuyPop;
    
    public delegate void FinishedRefreshCoinList();
    
    /// <summary>
    /// These are plain delegate fields, not events, so outside code can assign or invoke them
    /// directly. This one is raised after requestItemList has copied store prices into the coin
    /// table.
    /// </summary>
    public FinishedRefreshCoinList evFinishedRefreshCoinList;
    
    /// <summary>
    /// Raised instead of evFinishedRefreshCoinList when the inventory query for the item list
    /// fails.
    /// </summary>
    public FinishedRefreshCoinList evFailRefreshCoinList;
    
    /// <summary>
    /// Assigned in Start, so any flow started before Start has run would dereference null here.
    /// </summary>
    private csGameManager GM = null;

	public enum BuyType
	{
		Normal,
		Fail
	}
	
	/// <summary>
	/// Holds the arguments of one server payment request, so an error handler can send the same
	/// request again.
	/// </summary>
	public class PayInfo
	{
		private string _payOrg;
		private string _payEnc;
		private string _payPayId;
		private string _payItemId;
		private string _payCoin;
		private string _payPrice;
		private string _payMarket;
		private bool _isBuyFirst;

		public PayInfo(string org, string enc, string payid, string itemid, string coin, string price, string market, bool isBuyFirst)
		{
			_payOrg = org;
			_payEnc = enc;
			_payPayId = payid;
			_payItemId = itemid;
			_payCoin = coin;
			_payPrice = price;
			_payMarket = market;
			_isBuyFirst = isBuyFirst;
		}

		public string PayOrg
		{ 
			get
			{
				return _payOrg;
			}
		}
		
		public string PayEnc
		{ 
			get
			{
				return _payEnc;
			}
		}
		
		public string PayPayId
		{ 
			get
			{
				return _payPayId;
			}
		}
		
		public string PayItemId
		{ 
			get
			{
				return _payItemId;
			}
		}
		
		public string PayCoin
		{ 
			get
			{
				return _payCoin;
			}
		}
		
		public string PayPrice
		{ 
			get
			{
				return _payPrice;
			}
		}
		
		public string PayMarket
		{ 
			get
			{
				return _payMarket;
			}
		}

		/// <summary>
		/// When false, sendPaymentNonConsumable sends restore = "Y" to the server.
		/// </summary>
		public bool IsBuyFirst
		{
			get
			{
				return _isBuyFirst;
			}
		}
	}
	
	private int _itemPrice;
	/// <summary>
	/// The coin-table key that OnBuy passes to purchaseStart. It is zeroed whenever
	/// setTouchEnabled(true) unlocks.
	/// </summary>
	private int _coinId;
	
	private Dictionary<string, string> _buyDic;
	/// <summary>
	/// Holds the last payment request sent to the server and is cleared when the server accepts it
	/// or returns an error body. The send methods treat null as a first send, so a resend from an
	/// error handler is not reported as a new purchase.
	/// </summary>
	private PayInfo _payInfo;
	/// <summary>
	/// Created in Awake. It queues non-consumable purchases during restore and reports back through
	/// SuccessOrError, Fail and endRestoreProc.
	/// </summary>
	private csBuyCoinRestoreManager _restoreManager;

	/// <summary>
	/// Set true by either billing callback and never reset. androidReady polls this flag, and
	/// startProc calls init only while it is false.
	/// </summary>
	private bool _isGooglePurcharseReady = false;
	/// <summary>
	/// True only after billingSupportedEvent. While it is false, purchaseStart shows an error
	/// instead of querying the store.
	/// </summary>
	private bool _isGoogleSupport = false;
	
	/// <summary>
	/// The product requested by requestProductData. queryInventorySucceededEvent uses it to find an
	/// owned purchase of that product, and OnConsume clears it so consume flows match nothing.
	/// </summary>
	private string _buyProductId;
	/// <summary>
	/// Set by consumeRetry and restore and routes androidReady to OnConsume. It also makes
	/// showPopFail fail without a popup. buyCoin does not reset it; setTouchEnabled(true),
	/// showPopFail and sendPopupRetry do.
	/// </summary>
	private bool _isConsumeMode = false;
	/// <summary>
	/// When true, a successful non-consumable response neither clears PaymentChacker nor calls
	/// endProc.
	/// </summary>
	private bool _isIOSConsumeMode = false;
	private bool __isRestoreMode = false;
	/// <summary>
	/// Set by sendPopupRetry. It stops the purchase-event reporting so that a resend is not counted
	/// as a second purchase.
	/// </summary>
	private bool _isSendRetryMode = false;
	private bool _isWorking = false;
	/// <summary>
	/// Routes androidReady to OnRequestItemList and makes the inventory callbacks update prices
	/// instead of buying.
	/// </summary>
	private bool _isRequestItemList = false;
	
	private bool _isRestoreMode
	{
		get
		{
			return __isRestoreMode;
			
		}
		set
		{
			__isRestoreMode = value;
		}
	}
	
	public bool IsWorking 
	{
		get 
		{
			return _isWorking;
		}
	}
	
	/// <summary>
	/// GoogleIABManager events are static, so they outlive this object. OnDestroy must remove the
	/// same handlers, or the plugin keeps calling into a destroyed component.
	/// </summary>
	private void Awake()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		_restoreManager = new csBuyCoinRestoreManager(this);
	}
	private void Start()
	{
		GM = C.GM();
	}
	
	/// <summary>
	/// Clears the outward events and the restore manager first, then unsubscribes every plugin
	/// handler that Awake added.
	/// </summary>
	private void OnDestroy()
	{
		evClose = null;
		evCompleteBuyPop = null;
		evInvalidBuyPop = null;
		evFinishedRefreshCoinList = null;
		evFailRefreshCoinList = null;
		_restoreManager = null;
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	/// <summary>
	/// コイン購入
	/// </summary>
	/// <param name='itemPrice'>
	/// Item price.
	/// </param>
	/// <param name='coinId'>
	/// Coin identifier.
	/// </param>
	public void buyCoin(int itemPrice, int coinId)
	{
		// Clears the other modes so androidReady falls through to OnBuy.
		_isRestoreMode = false;
		_isIOSConsumeMode = false;
		_isSendRetryMode = false;
		_isRequestItemList = false;
		_itemPrice = itemPrice;
		_coinId = coinId;
		// Drops any stored pending payment before a new purchase begins.
		PaymentChacker.RemovePaymentInto();
		startProc();
	}
	
	/// <summary>
	/// Consume mode sends the flow to OnConsume. The iOS-consume flag keeps a successful
	/// non-consumable response from ending the flow on its own.
	/// </summary>
	public void consumeRetry()
	{
		_isRestoreMode = false;
		_isIOSConsumeMode = true;
		_isConsumeMode = true;
		_isSendRetryMode = false;
		_isRequestItemList = false;
		startProc();
	}
	
	/// <summary>
	/// Like consumeRetry, but restore mode also sends owned non-consumables to _restoreManager and
	/// routes server responses to it.
	/// </summary>
	public void restore()
	{
		MyDebug.Log(" void restore ()");
		
		_isRestoreMode = true;
		_isIOSConsumeMode = true;
		_isConsumeMode = true;
		_isSendRetryMode = false;
		_isRequestItemList = false;
		startProc();
	}
	
	public void requestItemList()
	{
		MyDebug.Log("REQUEST T_COIN_ITEMS");
		_isRestoreMode = false;
		_isIOSConsumeMode = false;
		_isConsumeMode = false;
		_isSendRetryMode = false;
		_isRequestItemList = true;
		startProc();
	}
	
	/// <summary>
	/// Detaches the popup callbacks without touching the plugin subscriptions.
	/// </summary>
	public void RemoveEvents()
	{
		evClose = null;
		evCompleteBuyPop = null;
		evInvalidBuyPop = null;
		evFinishedRefreshCoinList = null;
		evFailRefreshCoinList = null;
	}
	
	/// <summary>
	/// Locks input first, so IsWorking is true before any callback can arrive.
	/// </summary>
	private void startProc()
	{
		setTouchEnabled(false);
		
		// Initialisation runs only until a billing callback has set the ready flag; after that the
		// existing billing session is reused.
		if(!_isGooglePurcharseReady)
		{
			Prime31.GoogleIAB.init(C.PUBLIC_KEY);
			GoogleIAB.enableLogging(C.isDEBUGMODE);
			GoogleIAB.setAutoVerifySignatures(true);
		}
			
		StartCoroutine(androidReady());
	}

	/// <summary>
	/// setTouchEnabled(true) also resets the consume and retry flags and the stored price and coin
	/// id.
	/// </summary>
	private void endProc()
	{
		System.GC.Collect();

		setTouchEnabled(true);
	}
	
	/// <summary>
	/// Shows the success popup only when isSuccessRestore is true. In both cases it raises
	/// evInvalidBuyPop, clears the suspended flag and the stored payment, and unlocks.
	/// </summary>
	public void endRestoreProc(bool isSuccessRestore)
	{
		if(isSuccessRestore)
		{
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM000105"));
		}
		
		if(evInvalidBuyPop != null)
		{
			evInvalidBuyPop();
		}
		PaymentChacker.IsSuspendedPayment = false;
		PaymentChacker.RemovePaymentInto();
		_isRestoreMode = false;
		endProc();
	}

	/// <summary>
	/// Waits 0.1 s, then checks once per frame until billingSupportedEvent or
	/// billingNotSupportedEvent sets the ready flag. It keeps waiting while neither arrives.
	/// Consume mode takes priority over item-list mode, which takes priority over buying.
	/// </summary>
	private IEnumerator androidReady()
	{
		yield return new WaitForSeconds(0.1f);
		
		while( !_isGooglePurcharseReady )
		{
			yield return null;
		}

		if(_isConsumeMode)
		{
			OnConsume();
		}
		else if(_isRequestItemList)
		{
			OnRequestItemList();
		}
		else 
		{
			OnBuy();
		}
	}
	
	/// <summary>
	/// Clearing _buyProductId means the inventory result cannot be treated as the answer to a new
	/// purchase.
	/// </summary>
	public void OnConsume()
	{
		MyDebug.Log(" void OnConsume ()");
		_buyProductId = null;
		consumeStart();
	}
	
	public void OnBuy()
	{
		purchaseStart( _coinId );
	}
	
	/// <summary>
	/// Queries every product id in the coin table; the result is handled by the item-list branch of
	/// queryInventorySucceededEvent.
	/// </summary>
	public void OnRequestItemList()
	{
        string[] strs = GM.StrMgr.Coin.getProductIds();
		if(strs != null)
		{
			GoogleIAB.queryInventory(strs);
		}
	}
	
	/// <summary>
	/// In consume mode the failure shows no popup and also clears the suspended-payment flag.
	/// Otherwise a popup appears only when there is error text. Both branches raise evInvalidBuyPop
	/// and unlock.
	/// </summary>
	private void showPopFail(string error)
	{
		if(_isConsumeMode)
		{
			MyDebug.Log("CONSUME FAIL");
			_isConsumeMode = false;
			PaymentChacker.IsSuspendedPayment = false;
		}
		else
		{
			MyDebug.Log("SHOW POP FAIL FAIL");
			if(!string.IsNullOrEmpty(error))
			{
				csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, error);
			}
		}
		
		if(evInvalidBuyPop != null)
		{
			evInvalidBuyPop();
		}
		
		endProc();
	}
	
	/// <summary>
	/// Stores the purchase in PaymentChacker before sending, so sendPopupRetry can resend it if the
	/// server exchange does not finish. When the coin table is unavailable, only that stored record
	/// is kept.
	/// </summary>
	private void showPopSuccess(string productIdentifier, string transactionIdentifier, string base64enc, string origin)
	{
		PaymentChacker.SetPaymentInfo(productIdentifier, transactionIdentifier, base64enc, origin, true);
		if(GM == null || GM.StrMgr == null || GM.StrMgr.Coin == null)
		{
		}
		else
		{
			showPopSuccessSend(productIdentifier, transactionIdentifier, base64enc, origin);
		}
	}
	
	
	/// <summary>
	/// Same as showPopSuccess, but passes isBuyFirst through to both PaymentChacker and the server
	/// request.
	/// </summary>
	private void showPopSuccessNonConsumable(string productIdentifier, string transactionIdentifier, string base64enc, string origin, bool isBuyFirst)
	{
		PaymentChacker.SetPaymentInfo(productIdentifier, transactionIdentifier, base64enc, origin, isBuyFirst);
		if(GM == null || GM.StrMgr == null || GM.StrMgr.Coin == null)
		{
		}
		else
		{
			showPopSuccessNonConsumableSend(productIdentifier, transactionIdentifier, base64enc, origin, isBuyFirst);
		}
	}
	
	/// <summary>
	/// The coin row must contain coin_id, cnt and price, or the indexer throws
	/// KeyNotFoundException. The arguments are passed in shifted order: the receipt JSON becomes
	/// org, the signature becomes enc, the order id becomes payid, coin_id becomes itemid, and cnt
	/// becomes coin.
	/// </summary>
	private void showPopSuccessSend(string productIdentifier, string transactionIdentifier, string base64enc, string origin)
    {
        Dictionary<string, string> dic = GM.StrMgr.Coin.getDicWithPaymentId(productIdentifier);
		if(dic != null)
		{
			
			string coinId = dic["coin_id"];
			string cnt = dic["cnt"];
			string price = dic["price"];
			
			sendPaymentMarketItem(origin, base64enc, transactionIdentifier, coinId, cnt, price, GM.GameInfo.MargetTypeStr);
		}
		else
		{
			MyDebug.Log("WHAT!_!!???!?!?");
			if(evInvalidBuyPop != null)
			{
				evInvalidBuyPop();
			}
			
			endProc();
			
			_isConsumeMode = false;
			_isSendRetryMode = false;
		}
	}
	/// <summary>
	/// A product missing from the coin table is still restored through _restoreManager in restore
	/// mode; outside restore mode it is treated as invalid.
	/// </summary>
	private void showPopSuccessNonConsumableSend(string productIdentifier, string transactionIdentifier, string base64enc, string origin, bool isBuyFirst)
    {
        Dictionary<string, string> dic = GM.StrMgr.Coin.getDicWithPaymentId(productIdentifier);
		if(dic != null)
		{
			
			string coinId = dic["coin_id"];
			string cnt = dic["cnt"];
			string price = dic["price"];
			
			sendPaymentNonConsumable(origin, base64enc, transactionIdentifier, coinId, cnt, price, GM.GameInfo.MargetTypeStr, isBuyFirst);
		}
		else if(_isRestoreMode)
		{
			_restoreManager.addList(productIdentifier, transactionIdentifier, base64enc, origin, isBuyFirst);
			_restoreManager.startRestoreSend();
		}
		else
		{
			MyDebug.Log("WHAT!_!!???!?!?");
			if(evInvalidBuyPop != null)
			{
				evInvalidBuyPop();
			}
			
			endProc();
			
			_isConsumeMode = false;
			_isSendRetryMode = false;
		}
	}
	
	private void sendPurchaseLog()
	{
	}
	
	/// <summary>
	/// Resends the purchase stored in PaymentChacker. When that record is incomplete, a flagged
	/// suspended payment restarts the consume flow, and anything else fails with ER000010.
	/// </summary>
	public void sendPopupRetry()
	{
		if(!PaymentChacker.ProductInfoCheck())
		{
			if(PaymentChacker.IsSuspendedPayment)
			{
				MyDebug.Log("popup retry 01");
				consumeRetry();
			}
			else
			{
				MyDebug.Log("popup retry 02");
				showPopFail( GM.GetLocalStringFromXML("ER000010") );
			}
			
			return;
		}
		
		MyDebug.Log("popup retry main");
		
		string productIdentifier = PaymentChacker.StrProductIdentifier;
		string transactionIdentifier = PaymentChacker.StrTransactionId;
		string base64enc = PaymentChacker.StrBase64Enc;
		string origin = PaymentChacker.StrOrigin;
		bool isBuyFirst = PaymentChacker.IsBuyFirst;
		_itemPrice = 0;
		_coinId = 0;
		_isConsumeMode = false;
		setTouchEnabled(false);
		// Retry mode stops the send methods from reporting this resend as a new purchase.
		_isSendRetryMode = true;
		
		// The stored product decides the server endpoint: consumables go to PaymentChargeCoin and
		// others to PaymentNonConsumableItemBuy.
		csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithPaymentId(PaymentChacker.StrProductIdentifier);
		MyDebug.Log("payment_id = " + coinInfo.PaymentId);
		
		if(coinInfo.IsConsumable)
		{
			showPopSuccessSend(productIdentifier, transactionIdentifier, base64enc, origin);
		}
		else
		{
			showPopSuccessNonConsumableSend(productIdentifier, transactionIdentifier, base64enc, origin, isBuyFirst);
		}
	}
	
	/// <summary>
	/// Does nothing when the lock already matches. For example, with _isWorking true, a call with
	/// false returns at once because true == !false. Unlocking also resets the per-purchase fields.
	/// </summary>
	private void setTouchEnabled(bool isEnable)
	{
		if(_isWorking == !isEnable)
		{
			return;
		}
		
		_isWorking = !isEnable;
		
		if(isEnable)
		{
			_itemPrice = 0;
			_coinId = 0;
			_isConsumeMode = false;
			_isSendRetryMode = false;
			GM.StopLoading();
		}
		else
		{
			GM.DrawLoading();
		}
	}
	
	/// <summary>
	/// Scans the coin table for rows whose state is "R". If there are none, it shows ER000009 and
	/// unlocks; otherwise it starts an inventory query that queryInventorySucceededEvent handles in
	/// consume mode.
	/// </summary>
	private void consumeStart()
	{
		List<string> list = new List<string>();
		foreach(string key in GM.StrMgr.Coin.Dic.Keys)
        {
			Dictionary<string, string> dic = GM.StrMgr.Coin.getDic(key);
			
			if(dic != null)
			{
				if(dic["state"].Equals("R"))
				{
					list.Add(dic["i_payment_id"]);
				}
			}
		}
		
		if(list.Count > 0)
		{
			string[] strs = new string[]{};
			GoogleIAB.queryInventory(strs); 
		}
		else
		{
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, GM.GetLocalStringFromXML("ER000009"));
			endProc();
		}
	}
	
	/// <summary>
	/// The coin table is keyed by the coin id as a string, and the store product id is read from
	/// its a_payment_id column.
	/// </summary>
	private void purchaseStart(int itemIdx)
	{
		if(GM.StrMgr.Coin == null)
		{
			MyDebug.Log("COIN PARSER IS NULL");
		}
		
		MyDebug.Log(itemIdx.ToString());
		
        Dictionary<string, string> dic = GM.StrMgr.Coin.getDic(itemIdx.ToString());
		
		if(dic != null)
		{
			if(_isGoogleSupport)
			{
				requestProductData(dic["a_payment_id"]);
			}
			else
			{
				csPopup.showPopup(ePOPUP_TYPE.OK, csGameManager.GetString("ER000006"), GM.GetLocalStringFromXML("ER000009"));
				endProc();
			}
		}
		else
		{
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, GM.GetLocalStringFromXML("ER000009"));
			endProc();
		}
	}
	
	/// <summary>
	/// Only queries the single product. The purchase itself starts in queryInventorySucceededEvent,
	/// once ownership is known.
	/// </summary>
	private void requestProductData(string productId)
	{
		_buyProductId = productId;
		string[] arry = {productId};
		MyDebug.Log("requestProductData = " + arry[0]);
		GoogleIAB.queryInventory(arry);
	}
	
	private void purshcaseProduct(string productId)
	{
		
	}
	
	#region Google Event Listeners

	/// <summary>
	/// Both billing callbacks mark the plugin ready; only this one allows purchases.
	/// </summary>
	private void billingSupportedEvent()
	{
		MyDebug.Log("billingSupportedEvent");
		_isGoogleSupport = true;
		_isGooglePurcharseReady = true;
	}


	/// <summary>
	/// The central dispatcher for every flow, because each flow ends in queryInventory. In
	/// item-list mode it only rewrites prices; otherwise it consumes, restores, buys or fails based
	/// on the owned purchases and the mode flags.
	/// </summary>
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		MyDebug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
		
		if(_isRequestItemList)
		{
			foreach(GoogleSkuInfo skuInfo in skus)
			{
                Dictionary<string, string> ikoinDic = GM.StrMgr.Coin.getDicWithPaymentId(skuInfo.productId);
				
				if(ikoinDic == null)
				{
					MyDebug.Log("tcoin dic is null productId is = " + skuInfo.productId);
				}
				else
				{
					// Strips every non-digit from the store price, so "$4.99" becomes "499" and
					// "¥1,200" becomes "1200" before it is written into the coin row.
					Regex regex = new Regex("[^0-9]");
					string replacedString = regex.Replace(skuInfo.price, string.Empty);
					ikoinDic["price"] = replacedString;
					MyDebug.Log("product id = " + skuInfo.productId + ", name = " + skuInfo.title + ", con = " + skuInfo.description + ", price = " + skuInfo.price);
				}
			}
			
			endProc();
			
			if(evFinishedRefreshCoinList != null)
			{
				evFinishedRefreshCoinList();
			}
			
			return;
		}
		
		
		// check for purchases that need to be consumed and do so
		GooglePurchase buyPurchaseItem = null;
		// Set when a branch below has taken over the flow, which stops the buy logic further down.
		bool isHavePurchaseItem = false;
		if (purchases.Count > 0)
		{
			List<string> consumablePurchaseIdentifiers = new List<string>();
			List<GooglePurchase> nonConsumablePurchases = new List<GooglePurchase>();
			// Splits owned purchases into consumable product ids and non-consumable purchases, and
			// remembers the first one whose product matches _buyProductId.
			for(int i = 0; i < purchases.Count; ++i)
			{
				csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithPaymentId(purchases[i].productId);
                if (coinInfo.IsConsumable)
				{
					consumablePurchaseIdentifiers.Add(purchases[i].productId);
				}
				else
				{
					nonConsumablePurchases.Add(purchases[i]);
				}
				
				if(buyPurchaseItem == null)
				{
					if(purchases[i].productId.Equals(_buyProductId))
					{
						buyPurchaseItem = purchases[i];
					}
				}
			}
			
			// Only the first owned consumable is consumed per query. Its
			// consumePurchaseSucceededEvent sends that purchase to the server.
			if(consumablePurchaseIdentifiers.Count > 0)
			{
				string[] productIncoinIds = new string[1];
				List<string> tempProductIds = new List<string>();
				tempProductIds.Add(consumablePurchaseIdentifiers[0]);
				tempProductIds.CopyTo(productIncoinIds);
				MyDebug.Log("havepurchase consume item = " + productIncoinIds);
				foreach(string productId in productIncoinIds)
				{
					MyDebug.Log(productId);	
				}
				GoogleIAB.consumeProducts(productIncoinIds);

				isHavePurchaseItem = true;
			}
			else if((nonConsumablePurchases.Count > 0 && _isRestoreMode) || (nonConsumablePurchases.Count > 0 && skus.Count == 0))
			{
				// Non-consumables are restored in restore mode, or when the query returned no SKU
				// details. Both conditions require owned non-consumables and that no consumable
				// was found.
				MyDebug.Log("RESTORE !!!!!!!!!!!!!!!!!!!!!!!!!");
				PaymentChacker.IsSuspendedPayment = false;
				
				isHavePurchaseItem = true;

				foreach(GooglePurchase purchase in nonConsumablePurchases)
				{
					// Passing false as isBuyFirst makes the server request carry restore = "Y".
					_restoreManager.addList(purchase.productId, purchase.orderId, purchase.signature, purchase.originalJson, false);
				}
					
				_restoreManager.startRestoreSend();

			}
			else if(_isConsumeMode)
			{
				// Consume mode with owned purchases but no consumable and no restorable item ends
				// as a failure.
				MyDebug.Log("is consume mode. but no havepurchase consume");
				isHavePurchaseItem = true;
				showPopFail(GM.GetLocalStringFromXML("ER000010"));
			}
		}
		
		if(isHavePurchaseItem)
		{
			MyDebug.Log("query inventory return. .");
			return;
		}

		
		
		// A consume or restore with nothing owned fails with ER000010.
		if(_isConsumeMode && purchases.Count == 0)
		{
			showPopFail(GM.GetLocalStringFromXML("ER000010"));
		}
		else if(!_isConsumeMode)
		{
			if(skus.Count > 0)
			{
				// The requested product is already owned and is a non-consumable, since an owned
				// consumable would have returned above. It is sent as a restore instead of being
				// bought again.
				if(buyPurchaseItem != null)
				{
					MyDebug.Log("have skus. but have buyPurchaseItem");
					PaymentChacker.IsSuspendedPayment = false;
					showPopSuccessNonConsumable(buyPurchaseItem.productId, buyPurchaseItem.orderId, buyPurchaseItem.signature, buyPurchaseItem.originalJson, false);
					isHavePurchaseItem = true;
				}
				else
				{
					MyDebug.Log("have skus. not have buyPurchaseItem");
					
					// Buys the first returned SKU that is not already owned. When
					// requestProductData queried a single id, that SKU is the requested product.
					bool isHaveGoodSku = false;
					foreach(GoogleSkuInfo skuInfo in skus)
					{
						bool isHavePurchaseThisSkuInfo = false;
						for(int i = 0; i < purchases.Count; ++i)
						{
							GooglePurchase p = purchases[i];
							if(p.productId.Equals(skuInfo.productId))
							{
								isHavePurchaseThisSkuInfo = true;
								break;
							}
						}
						
						if(isHavePurchaseThisSkuInfo)
						{
							MyDebug.Log("this sku. have purchased data = " + skuInfo);
						}
						else
						{
							// The suspended flag marks a store purchase in progress. Success and a
							// "-1005" failure clear it; sendPopupRetry uses it to restart the
							// consume flow.
							PaymentChacker.IsSuspendedPayment = true;
							GoogleIAB.purchaseProduct(skuInfo.productId);
							isHaveGoodSku = true;
							break;
						}
					}
					
					if(!isHaveGoodSku)
					{
						showPopFail(GM.GetLocalStringFromXML("ER000010"));
					}
				}
			}
			else if(_buyProductId != null)
			{
				// No SKU details came back, but a product id is known, so the purchase is
				// requested directly.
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
	/// A consumable must be consumed first, and its server send happens in
	/// consumePurchaseSucceededEvent. A non-consumable is sent at once as a first buy.
	/// </summary>
	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		MyDebug.Log("purchaseSucceededEvent: " + purchase);
		
		csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithPaymentId(purchase.productId);
        if (coinInfo.IsConsumable)
		{
			GoogleIAB.consumeProduct(purchase.productId);
		}
		else
		{
			PaymentChacker.IsSuspendedPayment = false;
			showPopSuccessNonConsumable(purchase.productId, purchase.orderId, purchase.signature, purchase.originalJson, true);
		}
	}

	/// <summary>
	/// Consumption is complete, so the purchase is no longer suspended; it is stored and sent to
	/// the server.
	/// </summary>
	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		MyDebug.Log("consumePurchaseSucceededEvent: " + purchase);
		PaymentChacker.IsSuspendedPayment = false;
		showPopSuccess(purchase.productId, purchase.orderId, purchase.signature, purchase.originalJson);
	}

	/// <summary>
	/// Marks the plugin ready so androidReady stops waiting. With support false, purchaseStart will
	/// show ER000006.
	/// </summary>
	private void billingNotSupportedEvent(string error)
	{
		MyDebug.Log("billingNotSupportedEvent: " + error);
		_isGoogleSupport = false;
		_isGooglePurcharseReady = true;
	}


	/// <summary>
	/// In item-list mode it unlocks and raises evFailRefreshCoinList without a popup; other modes
	/// fail through showPopFail.
	/// </summary>
	private void queryInventoryFailedEvent(string error)
	{
		MyDebug.Log("queryInventoryFailedEvent: " + error);
		
		if(_isRequestItemList)
		{
			endProc();
			
			if(evFailRefreshCoinList != null)
			{
				evFailRefreshCoinList();
			}
		}
		else
		{
			showPopFail(GM.GetLocalStringFromXML("ER000009"));
		}
	}


	/// <summary>
	/// When the error text contains "-1005", the suspended flag is cleared and ER000020 is shown.
	/// Otherwise the flag stays set outside consume mode, so sendPopupRetry can restart the consume
	/// flow.
	/// </summary>
	private void purchaseFailedEvent(string error, int response)
	{
		MyDebug.Log("purchaseFailedEvent: " + error);
		if(error.IndexOf("-1005") < 0)
		{
			showPopFail(GM.GetLocalStringFromXML("ER000013"));
		}
		else
		{
			PaymentChacker.IsSuspendedPayment = false;
			showPopFail(GM.GetLocalStringFromXML("ER000020"));
		}
	}


	private void consumePurchaseFailedEvent(string error)
	{
		MyDebug.Log("consumePurchaseFailedEvent: " + error);
		showPopFail(GM.GetLocalStringFromXML("ER000013"));
	}


	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		MyDebug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	#endregion
	
	/// <summary>
	/// isBuyFirst is true only when no earlier request is stored, so the resend from
	/// receiveBuyError is not reported again. The new PayInfo is stored before the send so that an
	/// error can repeat it.
	/// </summary>
	private void sendPaymentMarketItem(string org, string enc, string payid, string itemid, string coin, string price, string market)
	{
		bool isBuyFirst = _payInfo == null ? true : false;
		_payInfo = null;
		_payInfo = new PayInfo(org, enc, payid, itemid, coin, price, market, true);
        // The packet is a flat array of alternating field names and values.
        string[] kobStr = { "org_data", org, "enc_data", enc, "payment_id", payid, "item_id", itemid, "coin", coin, "price", price, "market", market };
        GM.NetMgr.SendPacket(kobStr, csNetManager.Url_Type.PaymentChargeCoin, gameObject, receiveData, receiveBuyError, null);
		MyDebug.Log("OKURIMASU");
		
		if(isBuyFirst && _isSendRetryMode == false)
		{
			MyDebug.Log("KAKINN");
			if(C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
			{
				csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithPaymentId(payid);
				
				string coinName = string.Empty;
				if(coinInfo != null)
				{
					coinName = coinInfo.Name;
				}
				SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>().addEventPurchase(price, itemid, coinName, payid);
			}
		}
	}
	
	/// <summary>
	/// Unpacks a stored PayInfo into the private overload, keeping its IsBuyFirst.
	/// </summary>
	public void sendPaymentNonConsumable(PayInfo payInfo)
	{
		sendPaymentNonConsumable(payInfo.PayOrg, payInfo.PayEnc, payInfo.PayPayId, payInfo.PayItemId, payInfo.PayCoin, payInfo.PayPrice, payInfo.PayMarket, payInfo.IsBuyFirst);
	}

	/// <summary>
	/// isBuyFirst2 marks a first send rather than a resend; the isBuyFirst parameter marks a new
	/// buy rather than a restore. The purchase event is reported only when both are true, outside
	/// restore and retry modes, and only for the listed projects.
	/// </summary>
	private void sendPaymentNonConsumable(string org, string enc, string payid, string itemid, string coin, string price, string market, bool isBuyFirst)
	{
		bool isBuyFirst2 = _payInfo == null ? true : false;
		_payInfo = null;
		_payInfo = new PayInfo(org, enc, payid, itemid, coin, price, market, isBuyFirst);
        // An empty payment id is replaced with "test_" plus the user id.
        string[] kobStr = { "org_data", org, "enc_data", enc, "payment_id", (!string.IsNullOrEmpty(payid) ? payid : "test_" + GM.GameInfo.UserInfo.UserID), "item_id", itemid, "coin", coin, "price", price, "market", market,
							"restore", (!isBuyFirst ? "Y" : "N")  };
        GM.NetMgr.SendPacket(kobStr, csNetManager.Url_Type.PaymentNonConsumableItemBuy, gameObject, receiveNonConsumableData, receiveBuyNonConsumableError, null);
		MyDebug.Log("ART SEND FLAG = " + (isBuyFirst2 && !_isRestoreMode));
		if(isBuyFirst)
		{
			if(isBuyFirst2 && _isRestoreMode == false && _isSendRetryMode == false)
			{
				if(C.kPROJECT == C.PROJECT.THIEF || C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
				{
					csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithPaymentId(payid);
					
					string coinName = string.Empty;
					if(coinInfo != null)
					{
						coinName = coinInfo.Name;
					}
					SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>().addEventPurchase(price, itemid, coinName, payid);
				}
			}
		}

	}
	
	/// <summary>
	/// First acknowledges the payment with a background PaymentResponseCoin packet that has no
	/// callbacks. It then copies the coin, point, age, pay-limit and billing fields from res_data
	/// into GM.GameInfo.
	/// </summary>
	private void parsingReceiveDataAndSend(JSONObject jso){
        string market = jsoUtil.jsoStringRead(jso, "res_data", "market");
        string payId = jsoUtil.jsoStringRead(jso, "res_data", "payment_id");
        string idx = jsoUtil.jsoStringRead(jso, "res_data", "idx");
		string price = jsoUtil.jsoStringRead(jso, "res_data", "price");
        string age = jsoUtil.jsoStringRead(jso, "res_data", "age");
		int paypossible = jsoUtil.jsoIntRead(jso, "res_data", "paypossible");
        string[] egKob = { "market", market, "payment_id", payId, "idx", idx };
        GM.NetMgr.SendBackgroundPacket(egKob, csNetManager.Url_Type.PaymentResponseCoin, null, null, null);

        int charge_coin = jsoUtil.jsoIntRead(jso, "res_data", "my_coin");
        int free_coin = jsoUtil.jsoIntRead(jso, "res_data", "free_coin");
        string free_coin_expire = jsoUtil.jsoStringRead(jso, "res_data", "free_coin_expire_date");
        int mas = jsoUtil.jsoIntRead(jso, "res_data", "my_as_point");
        int fas = jsoUtil.jsoIntRead(jso, "res_data", "free_as_point");
        GM.GameInfo.StatusInfo.FreeCoin = free_coin;
        GM.GameInfo.StatusInfo.ChargeCoin = charge_coin;
        GM.GameInfo.StatusInfo.FreeAsPoint = fas;
        GM.GameInfo.StatusInfo.ChargeAsPoint = mas;
        GM.GameInfo.StatusInfo.FreeCoinExpireDate = free_coin_expire;
        GM.GameInfo.UserInfo.Age = age;
		GM.GameInfo.UserInfo.PayPossibleLimit = paypossible;
        
		string LastPur = jsoUtil.jsoStringRead(jso, "res_data", "last_purchase_date");
        GM.GameInfo.StatusInfo.LastPurchaseDate = LastPur;
		int canBillCoin = jsoUtil.jsoIntRead(jso, "res_data", "can_billing_coin");
		GM.GameInfo.StatusInfo.canBillingCoin = canBillCoin;
        
	}
	
	/// <summary>
	/// Returns false only for an empty body. A body that fails jsoResultCheck still returns true
	/// but runs none of the success steps.
	/// </summary>
	private bool receiveData(csNetManager.Url_Type type, String jsonStr)
	{
        if ((jsonStr == null) || jsonStr.Equals(""))
            return false;

        JSONObject jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(jso))
        {
			parsingReceiveDataAndSend(jso);

			if(C.kPROJECT == C.PROJECT.THIEF)
			{
				csGameManager.jsoParsingUserItems(jso);
			}
			csGameManager.jsoParsingUserPackageItems(jso);
			csGameManager.SendEvent("kobcoinrefresh");
			// Clearing the stored request here makes the next purchase count as a first send.
			_payInfo = null;
			
			if(evCompleteBuyPop != null)
			{
				evCompleteBuyPop();
			}
			
			PaymentChacker.RemovePaymentInto();
			
			endProc();

			if(C.kPROJECT == C.PROJECT.SUMATORI)
			{
				Six.csGachaMissionChecker.Instance.checkBuyCoin();
			}

        }
		
		return true;
	}
	
	/// <summary>
	/// Replaces the whole non-consumable item list with the scenario_set_item_ids array from the
	/// response, reading scenario_set_item_ids_cnt entries.
	/// </summary>
	private bool receiveNonConsumableData(csNetManager.Url_Type type, String jsonStr)
	{
        if ((jsonStr == null) || jsonStr.Equals(""))
            return false;

        JSONObject jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(jso))
        {
			parsingReceiveDataAndSend(jso);

			csGameManager.SendEvent("kobcoinrefresh");
			
			_payInfo = null;
			
			GM.GameInfo.ItemInfo.clearNonConsumableItems();
			int scenarioSetItemIdsCnt = jsoUtil.jsoIntRead(jso, "res_data", "scenario_set_item_ids_cnt");
			
			for (var i = 0; i < scenarioSetItemIdsCnt; i++)
            {
				string item_id = jsoUtil.jsoStringRead(jso, "res_data", "scenario_set_item_ids", i, "item_id");
				GM.GameInfo.ItemInfo.addNonConsumableItemId(item_id);
            }
			
			// In restore mode, success is reported to _restoreManager, which continues its queue,
			// instead of ending the flow here.
			if(!_isRestoreMode)
			{
				if(evCompleteBuyPop != null)
				{
					evCompleteBuyPop();
				}
				
				// In consume and restore flows the stored payment and the lock are left as they
				// are.
				if(!_isIOSConsumeMode)
				{
					PaymentChacker.RemovePaymentInto();
					endProc();
				}
				
				if(C.kPROJECT == C.PROJECT.SUMATORI)
				{
					Six.csGachaMissionChecker.Instance.checkBuyCoin();
				}
			}
			else
			{
				_restoreManager.SuccessOrError(true);
			}
			
        }
		
		return true;
	}
	
	
	/// <summary>
	/// There are three outcomes. An error body on any request other than the acknowledgement shows
	/// its res_message and ends the flow. Otherwise, a stored request is sent again once without
	/// asking the user. With nothing stored, a generic message is shown and the flow ends.
	/// </summary>
	private bool receiveBuyError(csNetManager.Url_Type type, String errorMessage)
	{
		if((type != csNetManager.Url_Type.PaymentResponseCoin) && (errorMessage != null && !errorMessage.Equals(string.Empty)))
        {
			JSONObject jso = new JSONObject(errorMessage);
			
			if(evInvalidBuyPop != null)
			{
				evInvalidBuyPop();
			}
			_payInfo = null;
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, jsoUtil.jsoStringRead(jso, "res_message"));
			PaymentChacker.RemovePaymentInto();
			endProc();
        }
		else if(_payInfo != null)
		{
			sendPaymentMarketItem(_payInfo.PayOrg, _payInfo.PayEnc, _payInfo.PayPayId, _payInfo.PayItemId, _payInfo.PayCoin, _payInfo.PayPrice, _payInfo.PayMarket);
		}
		else
		{
			if(evInvalidBuyPop != null)
			{
				evInvalidBuyPop();
			}
			_payInfo = null;
			csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM00036"));
			PaymentChacker.RemovePaymentInto();
			endProc();
		}
		return true;
	}
	
	/// <summary>
	/// Follows the same three-way split as receiveBuyError. In restore mode, errors go to
	/// _restoreManager instead of a popup.
	/// </summary>
	private bool receiveBuyNonConsumableError(csNetManager.Url_Type type, String errorMessage)
	{
		if((type != csNetManager.Url_Type.PaymentResponseCoin) && (errorMessage != null && !errorMessage.Equals(string.Empty)))
        {
			JSONObject jso = new JSONObject(errorMessage);
			
			if(!_isRestoreMode)
			{
				if(evInvalidBuyPop != null)
				{
					evInvalidBuyPop();
				}
				_payInfo = null;
				csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, jsoUtil.jsoStringRead(jso, "res_message"));
				PaymentChacker.RemovePaymentInto();
				endProc();
			}
			else
			{
				_restoreManager.SuccessOrError(false);
			}
        }
		else if(_payInfo != null)
		{
            // Builds the popup text by substituting the code into the @d placeholder of CM000003.
            // Both popup buttons resend the stored request.
            string mess = csGameManager.GetLocalString("ER000002") +  csGameManager.GetLocalString("CM000003").Replace("@d", "9302");
            csPopup.showPopupOK(string.Empty, string.Empty, mess, (string key) =>
            {
                sendPaymentNonConsumable(_payInfo.PayOrg, _payInfo.PayEnc,
                        _payInfo.PayPayId, _payInfo.PayItemId,
                        _payInfo.PayCoin, _payInfo.PayPrice,
                        _payInfo.PayMarket, _payInfo.IsBuyFirst);
            },
			(string key) =>
            {
                sendPaymentNonConsumable(_payInfo.PayOrg, _payInfo.PayEnc,
                        _payInfo.PayPayId, _payInfo.PayItemId,
                        _payInfo.PayCoin, _payInfo.PayPrice,
                        _payInfo.PayMarket, _payInfo.IsBuyFirst);
            }, null);
		}
		else if(!_isRestoreMode)
        {
            if (evInvalidBuyPop != null)
            {
                evInvalidBuyPop();
            }
			_payInfo = null;
            csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("CM00036"));
			PaymentChacker.RemovePaymentInto();
			endProc();
        }
		else
		{
			// A restore with no stored request to resend is reported to _restoreManager as a
			// failure.
			Debug.Log("@@@@@@@@@@");
			_restoreManager.Fail();
		}
		return true;
	}
}
