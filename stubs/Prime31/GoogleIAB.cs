// Stands in for Prime31's GoogleIAB (Google Play in-app billing calls). It answers unpaid: a purchase fails unless a test sets StandInPaidForTests.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>Test hook: when a test sets it, purchases succeed. Nothing else sets it.</summary>
		public static bool StandInPaidForTests;

		static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		static readonly Dictionary<string, List<GooglePurchase>> ownedByDevice = new Dictionary<string, List<GooglePurchase>>();
		static int orderCount;

		// The store account is the device's: each documents folder (a device) owns its own purchases.
		static List<GooglePurchase> owned
		{
			get
			{
				List<GooglePurchase> list;
				string device = UnityEngine.Application.persistentDataPath;
				if (!ownedByDevice.TryGetValue(device, out list)) ownedByDevice[device] = list = new List<GooglePurchase>();
				return list;
			}
		}

		/// <summary>Connects to the store; billingSupportedEvent follows on a later frame.</summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.Later(GoogleIABManager.RaiseBillingSupported);
		}

		public static void enableLogging(bool shouldEnable)
		{
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		/// <summary>Reports the owned purchases and the details of the skus asked for.</summary>
		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				if (!prices.ContainsKey(sku)) prices[sku] = PriceFor(sku);
				GoogleSkuInfo info = new GoogleSkuInfo();
				info.productId = sku;
				info.title = sku;
				info.description = sku;
				info.price = prices[sku];
				infos.Add(info);
			}
			GoogleIABManager.Later(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
		}

		/// <summary>The price text of a sku: "¥" and the number the sku id ends with (120 when it ends with none).</summary>
		static string PriceFor(string sku)
		{
			int i = sku.Length;
			while (i > 0 && char.IsDigit(sku[i - 1])) i--;
			string digits = sku.Substring(i);
			return "¥" + (digits.Length > 0 ? digits : "120");
		}

		public static void purchaseProduct(string sku)
		{
			if (!StandInPaidForTests)
			{
				GoogleIABManager.Later(() => GoogleIABManager.RaisePurchaseFailed("User canceled. (response: -1005:User cancelled)", -1005));
				return;
			}
			orderCount++;
			GooglePurchase p = new GooglePurchase();
			p.productId = sku;
			p.orderId = "GPA.0000-0000-0000-" + orderCount.ToString("D5");
			p.signature = string.Empty;
			p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"token-" + orderCount + "\"}";
			owned.Add(p);
			GoogleIABManager.Later(() => GoogleIABManager.RaisePurchaseSucceeded(p));
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase p = owned.Find(x => x.productId == sku);
			if (p == null)
			{
				GoogleIABManager.Later(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
				return;
			}
			owned.Remove(p);
			GoogleIABManager.Later(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(p));
		}

		public static void consumeProducts(string[] skus)
		{
			foreach (string sku in skus) consumeProduct(sku);
		}
	}
}
