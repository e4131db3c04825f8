/*
 * Cube shop list. InitPanel registers for the ad-item event, requests the SHOP_CUBE API and starts
 * the opening tween. The response builds product data and a small pool of item views that a
 * UIWrapContent recycles as the list scrolls. info2item maps each product to the view now showing
 * it, and both OnPopulateListItem and the ad-item refresh keep that map in step with view reuse.
 * Buying checks the social login, warning guests first, then calls StoreManager. Close runs once:
 * it checks pending purchases first when the store is dirty, and it dispatches the close event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelShopCube : BasePanel {
    public UIScrollView widItemList;
    public UIWrapContent tblItemList;

    private List<DProdCube> infos;
    private List<ItemShopCube> items;
    private Dictionary<DProdCube, ItemShopCube> info2item;

    private DProdCube cacheInfo;

    /// <summary>
    /// Set on the first Close so that repeated close requests return early.
    /// </summary>
    private bool isCloseFired;

    public System.Action onPurchase = delegate { };

    private int visibleItemCount = 5;
    /// <summary>
    /// FloorToInt(2.5f) is 2, so the pool holds up to 7 views.
    /// </summary>
    private int visibleItemCountHalf = Mathf.FloorToInt(2.5f);
    private bool itemUpdatable = true;

    public override void Close() {
        if (isCloseFired) {
            return;
        }

        isCloseFired = true;

        // With a dirty store, the destroy waits for CheckPendingPurchases; otherwise the panel
        // tweens out now. Either way, the close event below is dispatched right away.
        if (StoreManager.isDirty) {
            PopupControl.ToggleMiniLoadingPopup(true);

            StoreManager.CheckPendingPurchases(OnComplete_CheckPendingPurchases);
        } else {
            DestroyWithTween();
        }

        G.DispatchEvent(EventCreator.CloseShop_Cube());
    }

    private void OnComplete_CheckPendingPurchases(bool _success) {
        PopupControl.ToggleMiniLoadingPopup(false);

        DestroyWithTween();
    }

    protected override void InitPanel() {
        autoStartTween = false;

        G.ED.AddEventListener(CubieEventType.CUBE_SHOP_AD_ITEM_ENABLED, OnCubeShopAdItemEnabled);

        RequestInfo(ProcInit_Complete, ProcInit_Error);

        base.InitPanel();

        G.DispatchEvent(EventCreator.OpenShop_Cube());

        StartTweenDelay(() => {
            NguiUtil.SetButtonCallback(transform, "BottomCenter$/WidReturnInfo$/BtnCancelInfo$", OnClick_ReturnInfo);

            NGUITools.SetActive(transform.FindChild("BottomCenter$/WidReturnInfo$").gameObject, G.IsKorea());
        });
    }

    /// <summary>
    /// Removes the listener added in InitPanel, guarded against G.ED being null.
    /// </summary>
    void OnDestroy() {
        if (G.ED != null) {
            G.ED.RemoveEventListener(CubieEventType.CUBE_SHOP_AD_ITEM_ENABLED, OnCubeShopAdItemEnabled);
        }
    }

    private void RequestInfo(System.Action<Dictionary<string, object>> _onSuccess, System.Action<TYPE_ERROR_MSG> _onError) {
        PopupControl.ToggleMiniLoadingPopup(true);

        RequestUtil.Api("SHOP_CUBE", _onSuccess, _onError);
    }

    private void ProcInit_Error(TYPE_ERROR_MSG _type) {
        // On error the panel waits for the opening tween, then hides the loading popup and is
        // destroyed without a tween.
        DoAfterTweenCompleted(() => {
            PopupControl.ToggleMiniLoadingPopup(false);

            DestroyWithoutTween();
        });
    }

    private void ProcInit_Complete(Dictionary<string, object> _json) {
        DoAfterTweenCompleted(() => {
            PopupControl.ToggleMiniLoadingPopup(false);

            infos = new List<DProdCube>();
            foreach (Dictionary<string, object> infoJson in _json["items"] as List<object>) {
                DProdCube info = new DProdCube(infoJson);

                infos.Add(info);
            }

            info2item = new Dictionary<DProdCube, ItemShopCube>();

            GameObject wwwItemList = tblItemList.gameObject;

            // maxIndex limits real indices to 0..Count-1, so 3 products scroll over indices 0 to
            // 2.
            tblItemList.maxIndex = infos.Count - 1;
            tblItemList.onInitializeItem = OnPopulateListItem;

            items = new List<ItemShopCube>();
            // Views are created for min(7, product count): 10 products give 7 views and 3 give 3,
            // and the wrap content reuses them for the rest.
            for (int i = 0; i < Mathf.Min(visibleItemCount + visibleItemCountHalf, infos.Count); i++) {
                GameObject goItem = NGUITools.AddChild(wwwItemList, Resources.Load<GameObject>("Scene/PanelItems/ItemShopCube"));
                DProdCube info = infos[i];
                ItemShopCube wwwItem = goItem.GetComponent<ItemShopCube>();

                wwwItem.Init(gameObject, info);

                items.Add(wwwItem);

                wwwItem.transform.SetPositionX(i);
            }

            tblItemList.SortBasedOnScrollMovement();
        });
    }

    private void OnPopulateListItem(GameObject _go, int _wrapIndex, int _realIndex) {
        if (!itemUpdatable) {
            _go.GetComponent<ItemShopCube>().info = infos[_realIndex];

            return;
        }

        ItemShopCube wwwItem = _go.GetComponent<ItemShopCube>();
        DProdCube info = wwwItem.info;

        // A recycled view's old product is unmapped before the view takes the new one, so no
        // product stays mapped to a view that no longer shows it.
        if (info != null && info2item.Has(info)) {
            info2item.Remove(info);
        }

        info = infos[_realIndex];
        info2item[info] = wwwItem;

        wwwItem.Init(gameObject, info);
    }

    public void OnClick_Close() {
        Close();
    }

    public void OnClick_Buy(DProdCube _info) {
        // The product is cached because the guest path buys later, from the warning popup's play
        // callback.
        cacheInfo = _info;

        ProcPurchase();
    }

    private void ProcPurchase() {
        // With neither game nor friend login, the purchase waits for the play action on the guest
        // warning popup.
        if (!SocialPlatformManager.isGameLoggedIn && !SocialPlatformManager.isFriendLoggedIn) {
            PanelWarnGuestPay wPopup = PopupControl.OpenPopup(TYPE_POPUP.WarnGuestPay, gameObject) as PanelWarnGuestPay;

            wPopup.onClick_Play = () => {
                PopupControl.ToggleStoreLoadingPopup(true);

                StoreManager.Purchase(cacheInfo.id, ProcPurchase_Complete, cacheInfo.name);
            };
        } else {
            PopupControl.ToggleStoreLoadingPopup(true);

            StoreManager.Purchase(cacheInfo.id, ProcPurchase_Complete, cacheInfo.name);
        }
    }

    private void ProcPurchase_Complete(bool _success) {
        PopupControl.ToggleStoreLoadingPopup(false);

        if (_success) {
            onPurchase.Invoke();

            PopupControl.OpenPopup(TYPE_POPUP.buyComplete, null);
        } else {
            // A failure shows the error popup unless the last purchase state was a cancel.
            if (StoreManager.lastPurchaseState != TYPE_PURCHASE.cancel) {
                PopupControl.OpenPopup(TYPE_POPUP.purchaseError, owner);
            }
        }
    }

    void OnClick_ReturnInfo() {
        (PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject, historyWithMe) as PanelWebViewBase).Init(UDWManager.cancelUrl, false);
    }

    /// <summary>
    /// On the ad-item event the whole product list is requested again, but only the ad product is
    /// swapped in.
    /// </summary>
    private void OnCubeShopAdItemEnabled(EUIEvent _e) {
        RequestInfo(OnSuccess_RequestForAdItem, OnError_RequestForAdItem);
    }

    private void OnError_RequestForAdItem(TYPE_ERROR_MSG _type) {
        PopupControl.ToggleMiniLoadingPopup(false);

        // A failed refresh destroys the shop without a tween.
        DestroyWithoutTween();
    }

    private void OnSuccess_RequestForAdItem(Dictionary<string, object> _json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        DProdCube prodAd = null;
        // Only the first ad-type product in the response is used; if there is none, nothing
        // changes.
        foreach (Dictionary<string, object> infoJson in _json["items"] as List<object>) {
            DProdCube info = new DProdCube(infoJson);

            if (info.moneyType == TYPE_MONEY.ad) {
                prodAd = info;

                break;
            }
        }

        if (prodAd == null) {
            return;
        }

        DProdCube prodAdTarget = null;
        // The target is the first ad product now mapped to a view. If no ad product is mapped, the
        // refresh stops.
        foreach (KeyValuePair<DProdCube, ItemShopCube> keyvalue in info2item) {
            if (keyvalue.Key.moneyType == TYPE_MONEY.ad) {
                prodAdTarget = keyvalue.Key;

                break;
            }
        }

        if (prodAdTarget == null) {
            return;
        }

        ItemShopCube itemAd = info2item[prodAdTarget];

        // The new product replaces the old one at the same index in infos, so later scrolling
        // shows the new data. The map key is then switched to the new product object.
        infos[infos.IndexOf(prodAdTarget)] = prodAd;

        itemAd.Init(gameObject, prodAd);

        info2item.Remove(prodAdTarget);
        info2item.Add(prodAd, itemAd);
    }
}
