// Stand-in for Prime31's Google in-app billing plugin: billing is supported but unpaid — inventory holds no purchases and no priced SKUs, and every purchase fails as cancelled by the user.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
		public override string ToString() => string.Format("<GooglePurchase> productId: {0}", productId);
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
		public long priceAmountMicros;
		public string priceCurrencyCode;
		public override string ToString() => string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
	}

	public static class GoogleIABManager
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

		internal static void BillingSupported() => billingSupportedEvent?.Invoke();
		internal static void QueryInventorySucceeded() => queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
		internal static void PurchaseFailed(string _err, int _code) => purchaseFailedEvent?.Invoke(_err, _code);
		internal static void ConsumeFailed(string _err) => consumePurchaseFailedEvent?.Invoke(_err);
	}

	public static class GoogleIAB
	{
		// Google's "user cancelled" response code as the plugin reports it
		const int USER_CANCELLED = -1005;
		static bool logging;

		public static void enableLogging(bool _shouldEnable) { logging = _shouldEnable; }
		public static void setAutoVerifySignatures(bool _shouldVerify) { }

		public static void init(string _publicKey)
		{
			Log("init");
			GoogleIABManager.BillingSupported();
		}

		public static void queryInventory(string[] _skus)
		{
			Log("queryInventory: no purchases, no priced SKUs");
			GoogleIABManager.QueryInventorySucceeded();
		}

		public static void purchaseProduct(string _sku, string _developerPayload)
		{
			Log("purchaseProduct " + _sku + ": cancelled (no payments here)");
			GoogleIABManager.PurchaseFailed("User canceled. (response: -1005:User cancelled)", USER_CANCELLED);
		}

		public static void consumeProduct(string _sku) => GoogleIABManager.ConsumeFailed("Item not owned: " + _sku);

		public static void consumeProducts(string[] _skus)
		{
			foreach (var sku in _skus) consumeProduct(sku);
		}

		static void Log(string _msg)
		{
			if (logging) Debug.Log("[GoogleIAB] " + _msg);
		}
	}
}
