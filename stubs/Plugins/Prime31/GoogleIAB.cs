// Stand-in for Prime31's Google in-app billing plugin: billing is supported but unpaid — a purchase is declined by the
// store (after a second of the store screen), so nothing is bought here. The store's side lives in the device data
// folder, in "billing.json" ({"purchases": [{"productId", "developerPayload", "orderId", "originalJson", "signature"}]}):
// the purchases the device owns and has not consumed (the pending ones), as the store signed them. This stand-in never
// adds one; only test code writes that file, to stand for a payment the store took.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string developerPayload;
		public string originalJson;
		public string signature;
		public override string ToString() => string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, orderId);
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
		internal static void QueryInventorySucceeded(List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus) => queryInventorySucceededEvent?.Invoke(_purchases, _skus);
		internal static void PurchaseFailed(string _err, int _code) => purchaseFailedEvent?.Invoke(_err, _code);
		internal static void ConsumeSucceeded(GooglePurchase _purchase) => consumePurchaseSucceededEvent?.Invoke(_purchase);
		internal static void ConsumeFailed(string _err) => consumePurchaseFailedEvent?.Invoke(_err);
	}

	public static class GoogleIAB
	{
		// Google's "error" response: the store declined the payment
		const int RESULT_ERROR = 6;
		// the game's products as the store lists them: SKU → price in micros (USD)
		static readonly Dictionary<string, long> catalog = new Dictionary<string, long> {
			{ "com.example.racing.cube10", 990000 }, { "com.example.racing.cube60", 4990000 }, { "com.example.racing.cube130", 9990000 },
			{ "com.example.racing.pack1", 2990000 } };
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
			var owned = Load();
			var skus = (_skus ?? new string[0]).Where(catalog.ContainsKey).Select(e => new GoogleSkuInfo {
				productId = e, price = "$" + (catalog[e] / 1000000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
				priceAmountMicros = catalog[e], priceCurrencyCode = "USD" }).ToList();
			Log("queryInventory: " + owned.Count + " owned, " + skus.Count + " priced SKUs");
			GoogleIABManager.QueryInventorySucceeded(owned, skus);
		}

		// the store screen is up for a second, then the payment is declined (unpaid)
		public static void purchaseProduct(string _sku, string _developerPayload)
		{
			new Task(StoreScreen(_sku));
		}

		static IEnumerator StoreScreen(string _sku)
		{
			// the store's screen covers the game, which pauses until it closes
			EngineHost.ApplicationPause(true);
			yield return new WaitForSeconds(1f);
			EngineHost.ApplicationPause(false);
			Log("purchaseProduct " + _sku + ": declined (no payments here)");
			GoogleIABManager.PurchaseFailed("Unable to buy item (response: 6:Error)", RESULT_ERROR);
		}

		public static void consumeProduct(string _sku)
		{
			List<GooglePurchase> owned = Load();
			GooglePurchase p = owned.Find(e => e.productId == _sku);
			if (p == null)
			{
				GoogleIABManager.ConsumeFailed("Item not owned: " + _sku);
				return;
			}
			owned.Remove(p);
			Save(owned);
			Log("consumeProduct " + _sku);
			GoogleIABManager.ConsumeSucceeded(p);
		}

		public static void consumeProducts(string[] _skus)
		{
			foreach (var sku in _skus) consumeProduct(sku);
		}

		#region The store's state (billing.json in the data folder)
		static string FilePath => Path.Combine(Application.persistentDataPath, "billing.json");

		static readonly string[] FIELDS = { "productId", "developerPayload", "orderId", "originalJson", "signature" };

		static List<GooglePurchase> Load()
		{
			var owned = new List<GooglePurchase>();
			var json = File.Exists(FilePath) ? MiniJSON.Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object> : null;
			if (json != null && json.TryGetValue("purchases", out object list) && list is List<object> items)
				foreach (Dictionary<string, object> e in items.OfType<Dictionary<string, object>>())
					owned.Add(new GooglePurchase { productId = Str(e, "productId"), developerPayload = Str(e, "developerPayload"), orderId = Str(e, "orderId"),
						originalJson = Str(e, "originalJson"), signature = Str(e, "signature") });
			return owned;
		}

		static void Save(List<GooglePurchase> _owned)
		{
			var list = _owned.Select(e => (object)FIELDS.ToDictionary(f => f, f => (object)typeof(GooglePurchase).GetField(f).GetValue(e))).ToList();
			File.WriteAllText(FilePath, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "purchases", list } }));
		}

		static string Str(Dictionary<string, object> _d, string _key) => _d.TryGetValue(_key, out object v) && v != null ? v.ToString() : string.Empty;
		#endregion

		static void Log(string _msg)
		{
			if (logging) Debug.Log("[GoogleIAB] " + _msg);
		}
	}
}
