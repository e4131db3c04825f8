/*
 * In-app store contract with methods to initialise from store product ids, check pending purchases
 * and buy by game product id, each reporting results through bool callbacks.
 */
using System;

public interface IStore
{

    string marketId { get; }


    bool canMakePayments { get; }


    bool isDirty { get; }


    TYPE_PURCHASE lastPurchaseState { get; }


    void Init(string[] _storeProdIds, Action<bool> _onComplete);
    void CheckPendingPurchases(Action<bool> _onComplete);
    void Purchase(string _gameProdId, Action<bool> _onComplete, string _prodName = null);
}
