// Stands in for Prime31's GoogleIAB (Google Play in-app billing calls). It answers unpaid: a purchase fails unless a test sets StandInPaidForTests.
// Each order it sells is signed and kept in its record of sold orders, which the server stand-in checks a receipt against.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>Test hook: when a test sets it, purchases succeed. Nothing else sets it.</summary>
		public static bool StandInPaidForTests;

		static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		static readonly Dictionary<string, List<GooglePurchase>> ownedByDevice = new Dictionary<string, List<GooglePurchase>>();
		static readonly Dictionary<string, GooglePurchase> sold = new Dictionary<string, GooglePurchase>();

		/// <summary>Whether this store sold the order with that receipt and signature.</summary>
		public static bool IsSold(string orderId, string originalJson, string signature)
		{
			GooglePurchase p;
			lock (sold) return sold.TryGetValue(orderId, out p) && p.originalJson == originalJson && p.signature == signature;
		}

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
			string token = Guid.NewGuid().ToString("N");
			GooglePurchase p = new GooglePurchase();
			p.productId = sku;
			p.orderId = "GPA." + token.Substring(0, 4) + "-" + token.Substring(4, 4) + "-" + token.Substring(8, 4) + "-" + token.Substring(12, 5);
			p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}";
			using (SHA256 sha = SHA256.Create()) p.signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(p.originalJson)));
			lock (sold) sold[p.orderId] = p;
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
