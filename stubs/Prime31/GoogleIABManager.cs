// Stands in for Prime31's GoogleIABManager: the static billing events, raised on a later frame by a kept runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour, IStandInBusy
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager instance;
		static readonly List<Action> pending = new List<Action>();

		/// <summary>Queues a store answer for the next frame.</summary>
		internal static void Later(Action a)
		{
			if (instance == null)
			{
				pending.Clear();
				GameObject go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GoogleIABManager>();
			}
			pending.Add(a);
		}

		/// <summary>
		/// Nothing here raises billingNotSupportedEvent, queryInventoryFailedEvent or
		/// purchaseCompleteAwaitingVerificationEvent, so their subscribers are never called;
		/// Prime31's manager raises them from the store's answers.
		/// </summary>
		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
		internal static void RaisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

		public bool IsBusy { get { return pending.Count > 0; } }

		void Update()
		{
			if (pending.Count == 0) return;
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				pending.Clear();
				instance = null;
			}
		}
	}
}
