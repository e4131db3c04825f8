/*
 * Runs in-app purchases on Google Play behind the IStore interface. StoreManager is the static
 * entry point and forwards every call to one GoogleStore. Init hooks the billing events once and
 * starts billing. When billing is supported, the inventory is queried; prices are recorded, and
 * leftover purchases are sent to the server and then consumed. Purchase first gets a payload from
 * the server, then buys. After a successful buy the receipt is verified on the server and
 * consumed. The one stored completion callback is replaced by each call and cleared when it fires.
 */
using System;
using System.Collections;
using UnityEngine;
using Prime31;
using System.Collections.Generic;

/// <summary>
/// Abstracts the platform store. All operations report their result only through the
/// Action&lt;bool&gt; passed in.
/// </summary>
public interface IStore {

	string marketId { get; }

	bool canMakePayments { get; }

	bool isDirty { get; }

	TYPE_PURCHASE lastPurchaseState { get; }

	void Init(string[] _storeProdIds, System.Action<bool> _onComplete);

	void CheckPendingPurchases(System.Action<bool> _onComplete);

	void Purchase(string _gameProdId, System.Action<bool> _onComplete, string _prodName = null);
}

public class GoogleStore : IStore {

	/// <summary>
	/// This failure code is the one OnPurchaseFailed treats as a user cancel. It is reported at
	/// once instead of after a delay.
	/// </summary>
	private const int USER_CANCELED_CODE = -1005;

	/// <summary>
	/// Keeps repeated Init calls from attaching the event handlers twice.
	/// </summary>
	private bool registedEvents;

	private string[] storeProdIds;

	private List<GoogleSkuInfo> products;

	/// <summary>
	/// Purchases reported by the store that still need server verification or consumption.
	/// </summary>
	private List<GooglePurchase> pendingPurchases;

	/// <summary>
	/// Purchases waiting for consume confirmation. The success callback fires once this list
	/// empties.
	/// </summary>
	private List<GooglePurchase> consumePurchases;

	/// <summary>
	/// The server-issued payload for the purchase in progress. It is cleared when a purchase fails
	/// or is cancelled.
	/// </summary>
	private string cachePayload;

	private string gameProdId;

	private Action<bool> completeHandle;

	/// <summary>
	/// The delayed failure report. A success event arriving within the delay stops it.
	/// </summary>
	private Task lazyFailEventTask;

	public GoogleStore() {
	}

	public string marketId {
		get {
			return "12";
		}
	}

	/// <summary>
	/// Is data loaded and is it safe to allow purchases of any kind
	/// </summary>
	public bool canMakePayments {
		get; protected set;
	}

	/// <summary>
	/// 未放
	/// </summary>
	public bool isDirty {
		get; protected set;
	}

	public TYPE_PURCHASE lastPurchaseState {
		get; protected set;
	}

	/// <summary>
	/// The first call also turns off automatic signature checking in the plugin, because receipts
	/// are verified by the server. Calling Init again replaces the product ids and the callback.
	/// </summary>
	public void Init(string[] _storeProdIds, Action<bool> _onComplete) {
		if (!registedEvents) {
			registedEvents = true;
			GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
			GoogleIABManager.billingSupportedEvent += OnBillingSupported;
			GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerification;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
			GoogleIAB.setAutoVerifySignatures(false);
			GoogleIAB.enableLogging(true);
		}

		storeProdIds = _storeProdIds;
		completeHandle = _onComplete;

		GoogleIAB.init(string.Empty);
	}

	/// <summary>
	/// Reuses the flow started by OnQueryInventorySucceeded, so this callback fires after any
	/// pending purchases have been handled.
	/// </summary>
	public void CheckPendingPurchases(Action<bool> _onComplete) {
		completeHandle = _onComplete;
		GoogleIAB.queryInventory(storeProdIds);
	}

	/// <summary>
	/// The store purchase itself starts only after the server returns a payload in
	/// ProcGenPayload_Complete.
	/// </summary>
	public void Purchase(string _gameProdId, Action<bool> _onComplete, string _prodName = null) {
		gameProdId = _gameProdId;
		completeHandle = _onComplete;
		lastPurchaseState = TYPE_PURCHASE.none;

		ProcGenPayload();
	}

	#region block enevt
	private void OnBillingNotSupported(string _err) {
		canMakePayments = false;
		CallCallback(false);
	}

	private void OnBillingSupported() {
		canMakePayments = true;
		GoogleIAB.queryInventory(storeProdIds);
	}

	private void OnQueryInventoryFailed(string _err) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "OnQueryInventoryFailed", _err));
		CallCallback(false);
	}

	/// <summary>
	/// Stores each product's display price and its numeric price. Example: priceAmountMicros 990000
	/// becomes 0.99. The currency is taken from the first product only.
	/// </summary>
	private void OnQueryInventorySucceeded(List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus) {
		foreach (GoogleSkuInfo sku in _skus) {
			Debug.Log(string.Format("[CUBIE::Store] {0}:: {1} = {2}", "OnQueryInventorySucceeded", "product", sku.ToString()));
		}

		foreach (GooglePurchase purchase in _purchases) {
			Debug.Log(string.Format("[CUBIE::Store] {0}:: {1} = {2}", "OnQueryInventorySucceeded", "purchase", purchase.ToString()));
		}

		products = _skus;
		pendingPurchases = _purchases;

		if (products.Count > 0) {
			DRequestDefaultParam.CURRENCY = products[0].priceCurrencyCode;
			DRequestParam.defaultParam.isDirty = true;
			foreach (GoogleSkuInfo product in products) {
				StoreManager.price[product.productId] = product.price;
				StoreManager.priceAdjust[product.productId] = product.priceAmountMicros / 1000000f;
			}
		}

		// When there are pending purchases, the callback is deferred to the consume or verify
		// handlers.
		if (pendingPurchases.Count > 0) {
			if (G.forceFinishPendingPurchases) {
				ProcForceFinishPendingPurchases();
			}
			else {
				ProcPendingPurchases();
			}
		}
		else {
			CallCallback(true);
		}
	}

	/// <summary>
	/// A failure other than a user cancel is reported only after a 5 second wait, giving a late
	/// success event the chance to cancel the report.
	/// </summary>
	private void OnPurchaseFailed(string _err, int _code) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1} = {2}", "OnPurchaseFailed", _code, _err));

		isDirty = false;

		// Stops any earlier timer, so at most one delayed failure report is outstanding.
		if (lazyFailEventTask != null) {
			if (lazyFailEventTask.Running) lazyFailEventTask.Stop();
			lazyFailEventTask = null;
		}

		if (_code != USER_CANCELED_CODE) {
			lazyFailEventTask = new Task(DoWaitSuccessEvent(_err, _code));
		}
		else {
			// This branch only runs for a user cancel, so the state is set to cancel.
			lastPurchaseState = _code == USER_CANCELED_CODE ? TYPE_PURCHASE.cancel : TYPE_PURCHASE.fail;
			CallCallback(false);
			cachePayload = string.Empty;
		}
	}

	IEnumerator DoWaitSuccessEvent(string _err, int _code) {
		yield return new WaitForSeconds(5f); // 低階機有機會觸發 purchaseFailedEvent
		lastPurchaseState = TYPE_PURCHASE.fail;
		CallCallback(false);
		cachePayload = string.Empty;
	}

	private void OnPurchaseCompleteAwaitingVerification(string _purchaseData, string _signature) {
	}

	/// <summary>
	/// Stops the pending failure report. The purchase list is replaced with only this purchase,
	/// because ProcVerify sends index 0.
	/// </summary>
	private void OnPurchaseSucceeded(GooglePurchase _purchase) {
		if (lazyFailEventTask != null) {
			if (lazyFailEventTask.Running) lazyFailEventTask.Stop();
			lazyFailEventTask = null;
		}

		pendingPurchases = new List<GooglePurchase>();
		pendingPurchases.Add(_purchase);
		ProcVerify();
	}

	private void OnConsumePurchaseFailed(string _err) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "OnConsumePurchaseFailed", _err));
		lastPurchaseState = TYPE_PURCHASE.fail;
		CallCallback(false);
	}

	private void OnConsumePurchaseSucceeded(GooglePurchase _purchase) {
		// Removes the entry matching the confirmed product id. Success is reported only when
		// nothing is left. Example: with two purchases being consumed, the first confirmation
		// leaves one and the second fires the callback with true.
		if (!consumePurchases.IsNullOrEmpty()) consumePurchases.Remove(consumePurchases.Find(p => p.productId == _purchase.productId));
		if (consumePurchases.IsNullOrEmpty()) {
			isDirty = false;
			lastPurchaseState = TYPE_PURCHASE.success;
			CallCallback(true);
		}
	}
	#endregion
	#region private function
	/// <summary>
	/// pending 未結算
	/// </summary>
	private void ProcForceFinishPendingPurchases() {
		// Consumes every pending purchase without server verification, then clears the force flag
		// so the next check verifies normally.
		UDWManager.ResetByStore();
		HeartBeatManager.instance.ResetByStore();
		consumePurchases = pendingPurchases;
		pendingPurchases = new List<GooglePurchase>();
		string[] ids = new string[consumePurchases.Count];
		for (int i = 0; i < ids.Length; i++) {
			ids[i] = consumePurchases[i].productId;
		}
		GoogleIAB.consumeProducts(ids);
		G.forceFinishPendingPurchases = false;
		PopupControl.ShowGameNotification(Localization2.Get("@AD_0269"), 2f);
	}

	/// <summary>
	/// pending 未結算
	/// </summary>
	private void ProcPendingPurchases() {
		// Joins the purchases as json|@|signature, with a further |@| between purchases, so two
		// purchases yield four fields.
		string receipts = string.Empty;
		for (int i = 0; i < pendingPurchases.Count; i++) {
			if (i > 0) receipts += "|@|";
			receipts += pendingPurchases[i].originalJson + "|@|" + ConvertUtil.Base64ToWebSafeBase64(pendingPurchases[i].signature);
		}
		DRequestParam p = new DRequestParam();
		p.Add("pending", 1);
		p.Add("receipts", receipts);
		RequestUtil.Api("STORE_VERIFY", p.ToForm(), ProcPendingPurchases_Complete, ProcPendingPurchases_Error);
	}

	private void ProcPendingPurchases_Error(TYPE_ERROR_MSG _type) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "ProcPendingPurchases_Error", _type));
		PopupControl.ShowGameNotification(Localization2.Get("@AD_0270"), 2f);
		lastPurchaseState = TYPE_PURCHASE.fail;
		CallCallback(false);
	}

	/// <summary>
	/// Consumes the product ids the server accepted. If it accepted none and reported a payload
	/// failure, the result is a failure. Otherwise every pending purchase is consumed anyway, with
	/// a different notice.
	/// </summary>
	private void ProcPendingPurchases_Complete(Dictionary<string, object> _json) {
		UDWManager.ResetByStore();
		HeartBeatManager.instance.ResetByStore();
		// The key is read exactly as spelled in the server response.
		bool payloadFailed = _json["paylodFailed"].ToString() == "1";
		string[] ids = _json.Has("result") ? (_json["result"] as List<object>).ToStringArray() : new string[0];
		if (ids.Length > 0) {
			PopupControl.ShowGameNotification(Localization2.Get("@AD_0269"), 2f);
			consumePurchases = new List<GooglePurchase>();
			for (int i = 0; i < ids.Length; i++) {
				// Each accepted id is matched to a pending purchase by its product id.
				consumePurchases.Add(pendingPurchases.Find(p => p.productId == ids[i]));
			}
			pendingPurchases = new List<GooglePurchase>();
			GoogleIAB.consumeProducts(ids);
		}
		else {
			if (payloadFailed) {
				PopupControl.ShowGameNotification(Localization2.Get("@AD_0296"), 2f);
				lastPurchaseState = TYPE_PURCHASE.fail;
				CallCallback(false);
			}
			else {
				PopupControl.ShowGameNotification(Localization2.Get("@AD_0271"), 2f);
				consumePurchases = pendingPurchases;
				ids = new string[consumePurchases.Count];
				for (int i = 0; i < ids.Length; i++) {
					ids[i] = pendingPurchases[i].productId;
				}
				pendingPurchases = new List<GooglePurchase>();
				GoogleIAB.consumeProducts(ids);
			}
		}

	}

	private void ProcGenPayload() {
		DRequestParam p = new DRequestParam();
		p.Add("pcode", gameProdId);
		RequestUtil.Api("STORE_PAYLOAD", p.ToForm(), ProcGenPayload_Complete, ProcGenPayload_Error);
	}

	private void ProcGenPayload_Error(TYPE_ERROR_MSG _type) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "ProcGenPayload_Error", _type));
		lastPurchaseState = TYPE_PURCHASE.fail;
		CallCallback(false);
	}

	/// <summary>
	/// isDirty stays true from here until the purchase fails or its consumption completes. A
	/// missing adjusted price is tracked as 0.
	/// </summary>
	private void ProcGenPayload_Complete(Dictionary<string, object> _json) {
		UDWManager.ResetByStore();
		HeartBeatManager.instance.ResetByStore();
		isDirty = true;
		cachePayload = _json["payload"].ToString();
		string productId = _json["productId"].ToString();
		AnalyticService.TrackPurchasing(productId, StoreManager.priceAdjust.Has(productId) ? StoreManager.priceAdjust[productId] : 0f, cachePayload);
		GoogleIAB.purchaseProduct(productId, cachePayload);
	}

	private void ProcFailPurchase(string _payload, string _msg) {
		DRequestParam p = new DRequestParam();
		p.Add("payload", _payload);
		p.Add("msg", _msg);
		RequestUtil.Api("STORE_FAIL", p.ToForm(), ProcFailPurchase_Complete, ProcFailPurchase_Error);
	}

	private void ProcFailPurchase_Error(TYPE_ERROR_MSG _type) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "ProcFailPurchase_Error", _type));
		CallCallback(false);
	}

	private void ProcFailPurchase_Complete(Dictionary<string, object> _json) {
		CallCallback(false);
	}

	/// <summary>
	/// Sends only the first pending purchase. OnPurchaseSucceeded leaves exactly one in the list.
	/// </summary>
	private void ProcVerify() {
		DRequestParam p = new DRequestParam();
		p.Add("receipts", pendingPurchases[0].originalJson + "|@|" + ConvertUtil.Base64ToWebSafeBase64(pendingPurchases[0].signature));
		RequestUtil.Api("STORE_VERIFY", p.ToForm(), ProcVerify_Complete, ProcVerify_Error);
	}

	private void ProcVerify_Error(TYPE_ERROR_MSG _type) {
		Debug.LogError(string.Format("[CUBIE::Store] {0}:: {1}", "ProcVerify_Error", _type));
		lastPurchaseState = TYPE_PURCHASE.fail;
		CallCallback(false);
	}

	/// <summary>
	/// When the server accepts the product, success waits for the consume event. When it returns no
	/// ids, the result is a success with nothing to consume.
	/// </summary>
	private void ProcVerify_Complete(Dictionary<string, object> _json) {
		string[] ids = _json.Has("result") ? (_json["result"] as List<object>).ToStringArray() : new string[0];
		if (ids.Length > 0) {
			GoogleIAB.consumeProduct(ids[0]);
			AnalyticService.TrackPurchaseComplete(ids[0], StoreManager.priceAdjust[ids[0]]);
		}
		else {
			consumePurchases = new List<GooglePurchase>();
			lastPurchaseState = TYPE_PURCHASE.success;
			CallCallback(true);
		}
	}

	/// <summary>
	/// The handler is cleared before it is invoked. A later event therefore cannot call it twice,
	/// and a callback that starts a new operation keeps its own new handler.
	/// </summary>
	private void CallCallback(bool _success) {
		Action<bool> callback = completeHandle;
		completeHandle = null;
		if (callback != null) callback(_success);
	}
	#endregion
}

/// <summary>
/// A static facade over the singleton's store. The price tables are null until Init runs, and they
/// are recreated on each Init.
/// </summary>
public class StoreManager : SingletonMB<StoreManager> {

	/// <summary>
	/// Always a GoogleStore. The interface is the only path the facade uses.
	/// </summary>
	private IStore store = new GoogleStore();

	public static string marketId {
		get {
			return instance.store.marketId;
		}
	}

	public static bool canMakePayments {
		get {
			return instance.store.canMakePayments;
		}
	}

	public static bool isDirty {
		get {
			return instance.store.isDirty;
		}
	}

	public static TYPE_PURCHASE lastPurchaseState {
		get {
			return instance.store.lastPurchaseState;
		}
	}

	public static Dictionary<string, string> price {
		get; protected set;
	}

	public static Dictionary<string, float> priceAdjust {
		get; protected set;
	}

	/// <summary>
	/// Resets both price tables before the store starts, and the inventory query fills them again.
	/// </summary>
	public static void Init(string[] _storeProdIds, System.Action<bool> _onComplete) {
		price = new Dictionary<string, string>();
		priceAdjust = new Dictionary<string, float>();
		instance.store.Init(_storeProdIds, _onComplete);
	}

	public static void CheckPendingPurchases(System.Action<bool> _onComplete) {
		instance.store.CheckPendingPurchases(_onComplete);
	}

	public static void Purchase(string _gameProdId, System.Action<bool> _onComplete, string _prodName = null) {
		instance.store.Purchase(_gameProdId, _onComplete, _prodName);
	}
}
