// Stand-in for Prime31's Google in-app billing plugin: billing is supported but unpaid — a purchase is declined by the
// store (after a second of the store screen, while the game is paused), so nothing is bought. The store's side lives in the device data folder,
// in "billing.json" ({"paid": false, "purchases": [{"productId", "developerPayload", "orderId"}]}): the purchases the
// device owns and has not consumed (the pending ones). Only test code writes that file, to set the store to paid or to
// put a pending purchase there. Purchases are signed with HMAC-SHA256 under SIGN_KEY, which the server stand-in checks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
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
		internal static void PurchaseSucceeded(GooglePurchase _purchase) => purchaseSucceededEvent?.Invoke(_purchase);
		internal static void PurchaseFailed(string _err, int _code) => purchaseFailedEvent?.Invoke(_err, _code);
		internal static void ConsumeSucceeded(GooglePurchase _purchase) => consumePurchaseSucceededEvent?.Invoke(_purchase);
		internal static void ConsumeFailed(string _err) => consumePurchaseFailedEvent?.Invoke(_err);
	}

	public static class GoogleIAB
	{
		public const string SIGN_KEY = "standin-billing";
		// Google's "error" response: the store declined the payment
		const int RESULT_ERROR = 6;
		// the game's products as the store lists them: SKU → price in micros (USD)
		static readonly Dictionary<string, long> catalog = new Dictionary<string, long> {
			{ "com.pelvedex.cubie.cube10", 990000 }, { "com.pelvedex.cubie.cube60", 4990000 }, { "com.pelvedex.cubie.cube130", 9990000 },
			{ "com.pelvedex.cubie.pack1", 2990000 } };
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
			var owned = Load().purchases.Select(Sign).ToList();
			var skus = (_skus ?? new string[0]).Where(catalog.ContainsKey).Select(e => new GoogleSkuInfo {
				productId = e, price = "$" + (catalog[e] / 1000000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
				priceAmountMicros = catalog[e], priceCurrencyCode = "USD" }).ToList();
			Log("queryInventory: " + owned.Count + " owned, " + skus.Count + " priced SKUs");
			GoogleIABManager.QueryInventorySucceeded(owned, skus);
		}

		// the store screen is up for a second, then the payment is declined (unpaid) or the purchase is owned (paid)
		public static void purchaseProduct(string _sku, string _developerPayload)
		{
			new Task(StoreScreen(_sku, _developerPayload));
		}

		static IEnumerator StoreScreen(string _sku, string _developerPayload)
		{
			// the store's screen covers the game, which pauses until it closes
			EngineHost.ApplicationPause(true);
			yield return new WaitForSeconds(1f);
			EngineHost.ApplicationPause(false);
			State state = Load();
			if (!state.paid || !catalog.ContainsKey(_sku))
			{
				Log("purchaseProduct " + _sku + ": declined (no payments here)");
				GoogleIABManager.PurchaseFailed("Unable to buy item (response: 6:Error)", RESULT_ERROR);
				yield break;
			}
			var p = new GooglePurchase { productId = _sku, developerPayload = _developerPayload, orderId = "GPA.standin-" + Guid.NewGuid().ToString("N").Substring(0, 12) };
			state.purchases.Add(p);
			Save(state);
			Log("purchaseProduct " + _sku + ": paid, order " + p.orderId);
			GoogleIABManager.PurchaseSucceeded(Sign(p));
		}

		public static void consumeProduct(string _sku)
		{
			State state = Load();
			GooglePurchase p = state.purchases.Find(e => e.productId == _sku);
			if (p == null)
			{
				GoogleIABManager.ConsumeFailed("Item not owned: " + _sku);
				return;
			}
			state.purchases.Remove(p);
			Save(state);
			Log("consumeProduct " + _sku);
			GoogleIABManager.ConsumeSucceeded(Sign(p));
		}

		public static void consumeProducts(string[] _skus)
		{
			foreach (var sku in _skus) consumeProduct(sku);
		}

		#region The store's state (billing.json in the data folder)
		class State
		{
			public bool paid;
			public List<GooglePurchase> purchases = new List<GooglePurchase>();
		}

		static string FilePath => Path.Combine(Application.persistentDataPath, "billing.json");

		static State Load()
		{
			var state = new State();
			if (!File.Exists(FilePath)) return state;
			var json = MiniJSON.Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object>;
			if (json == null) return state;
			state.paid = json.TryGetValue("paid", out object paid) && paid is bool b && b;
			if (json.TryGetValue("purchases", out object list) && list is List<object> items)
				foreach (Dictionary<string, object> e in items.OfType<Dictionary<string, object>>())
					state.purchases.Add(new GooglePurchase { productId = Str(e, "productId"), developerPayload = Str(e, "developerPayload"), orderId = Str(e, "orderId") });
			return state;
		}

		static void Save(State _state)
		{
			var json = new Dictionary<string, object> { { "paid", _state.paid }, { "purchases", _state.purchases.Select(e => (object)new Dictionary<string, object> {
				{ "productId", e.productId }, { "developerPayload", e.developerPayload }, { "orderId", e.orderId } }).ToList() } };
			File.WriteAllText(FilePath, MiniJSON.Json.Serialize(json));
		}

		static string Str(Dictionary<string, object> _d, string _key) => _d.TryGetValue(_key, out object v) && v != null ? v.ToString() : string.Empty;
		#endregion

		// the purchase as Google reports it: its JSON and the store's signature of that JSON
		static GooglePurchase Sign(GooglePurchase _p)
		{
			_p.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object> {
				{ "orderId", _p.orderId }, { "productId", _p.productId },
				{ "purchaseState", 0 }, { "developerPayload", _p.developerPayload }, { "purchaseToken", "token." + _p.orderId } });
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SIGN_KEY)))
				_p.signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(_p.originalJson)));
			return _p;
		}

		static void Log(string _msg)
		{
			if (logging) Debug.Log("[GoogleIAB] " + _msg);
		}
	}
}
