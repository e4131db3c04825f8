/*
 * Implements IStore with no market behind it. Every entry point calls its callback synchronously
 * with false before it returns. Nothing is read or written between calls, so callers get a failure
 * within the same call and the order of calls makes no difference.
 */
using MiniJSON;
using System;
using UnityEngine;

/// <summary>
/// Stub Store that reports every request as failed.
/// </summary>
public class AUStore : IStore {
    //=============================================================================
    // Properties
    //=============================================================================
    public string marketId { get { return "0"; } }
    /// <summary>
    /// Nothing here assigns this, so it stays false unless a subclass sets it through the protected
    /// setter.
    /// </summary>
    public bool canMakePayments {
        get;
        protected set;
    }

    /// <summary>
    /// Like canMakePayments, this keeps its default of false because nothing here sets it.
    /// </summary>
    public bool isDirty {
        get;
        protected set;
    }

    /// <summary>
    /// Nothing assigns this, so it holds default(TYPE_PURCHASE), the enum's zero value.
    /// </summary>
    public TYPE_PURCHASE lastPurchaseState {
        get;
        protected set;
    }

    //=============================================================================
    // Public Methods
    //=============================================================================
    /// <summary>
    /// Init the store.
    /// </summary>
	/// <param name="_storeProdIds">Collection of product ids declared in market SKU using generic names ("smallCoinsPack", "bigCoinsPack", "r1", etc).</param>
    /// <param name="_onComplete">The callback, always propagates false.</param>
    public void Init(string[] _storeProdIds, Action<bool> _onComplete) {
        // The product ids are ignored, and a null _onComplete throws NullReferenceException here.
        _onComplete.Invoke(false);
    }

    /// <summary>
    /// Check for pending purchases.
    /// </summary>
    /// <param name="_onComplete">The callback, always propagates false (no pending purchase found). </param>
    public void CheckPendingPurchases(Action<bool> _onComplete) {
        // Inform result
        _onComplete.Invoke(false);
    }

    /// <summary>
    /// Purchase a product.
    /// </summary>
    /// <param name="_gameProdId">Game Id of the product to purchase, common to all platforms (smallCoinsPack, SmallCoinsPack, r1, ...).</param>
    /// <param name="_onComplete">The callback, always propagates false.</param>
    public void Purchase(string _gameProdId, Action<bool> _onComplete, string _prodName = null) {
        // The id is never checked, so any id, even null or empty, gets false.
        _onComplete.Invoke(false);
    }
}
