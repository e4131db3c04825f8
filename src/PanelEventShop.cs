/*
 * Runs the event shop panel. After the opening tween delay it subscribes to purchase and
 * item-enabled events, starts the remaining-time timer and requests "SHOP_EVENT" data. The first
 * response fills the list through Init once the tween has completed. Later refreshes, triggered by
 * the timer running out, a purchase or an item becoming enabled, replace the list data through
 * SetDataList. isRequesting and shopInfoRequestQueue run these requests one at a time, and a
 * failed request closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 이벤트 상점
/// </summary>
public class PanelEventShop : BasePanel
{
#region PRIVATE_FIELD
    [SerializeField] private UIButton btnClose = null;
    [SerializeField] private EventShopList eventShopList = null;
    [SerializeField] private RemainTimer remainTimer = null;
    [SerializeField] private UIButton btnReturnInfo = null;
    [SerializeField] private GameObject returnInfoRoot = null;

    [SerializeField] private GameObject navCube = null;
    [SerializeField] private Transform navCoin = null;
    [SerializeField] private Transform pivotCoinAU = null;

    /// <summary>
    /// True from RequestShopInfo until a success or error handler clears it; RequestNewShopInfo
    /// reads it to choose between sending now and queueing.
    /// </summary>
    private bool isRequesting = false;
    /// <summary>
    /// Pending refreshes. A success handler runs only the first entry, and that entry calls
    /// RequestShopInfo again, so the queue drains one request per response.
    /// </summary>
    private List<Action> shopInfoRequestQueue = new List<Action>();
#endregion

#region PUBLIC_MEMBER_FUNCTION
    public override void Close()
    {
        DestroyWithTween();
    }
#endregion

#region PROTECTED_MEMBER_FUNCTION
    protected override void InitPanel()
    {
        // Cleared before base.InitPanel(); all setup below waits for StartTweenDelay's callback.
        autoStartTween = false;

        base.InitPanel();

        // Listener registration, timer setup and the first request all happen inside this
        // callback, not at InitPanel time.
        StartTweenDelay(() =>
        {
            CheckField();

            G.ED.AddEventListener(CubieEventType.SUCCESS_EVENT_SHOP_PURCHASE, OnSuccessEventShopPurchase);
            G.ED.AddEventListener(CubieEventType.EVENT_SHOP_ITEM_ENABLED, OnEventShopItemEnabled);

            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            remainTimer.Init(OnEndRemainTimeEventShop);

            EventDelegate.Set(btnReturnInfo.onClick, OnClick_ReturnInfo);

            // The return-info button root is shown only when G.IsKorea() is true.
            NGUITools.SetActive(returnInfoRoot, G.IsKorea());

            // The first load uses OnSuccess_RequestShopInfo, which calls eventShopList.Init;
            // refreshes use OnSuccess_RequestNewShopInfo instead.
            RequestShopInfo(OnSuccess_RequestShopInfo);
        });
    }
    #endregion

    #region PRIVATE_MEMBER_FUNCTION

    /// <summary>
    /// Removes the same two listeners added in InitPanel so the dispatcher stops calling into a
    /// destroyed panel; skipped when G.ED is already null.
    /// </summary>
    private void OnDestroy()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener(CubieEventType.SUCCESS_EVENT_SHOP_PURCHASE, OnSuccessEventShopPurchase);
            G.ED.RemoveEventListener(CubieEventType.EVENT_SHOP_ITEM_ENABLED, OnEventShopItemEnabled);
        }
    }

    private void CheckField()
    {
        if (null == btnClose)
        {
            Debug.LogError("btnClose is null");
        }
    }

    /// <summary>
    /// Shows the loading popup and sets isRequesting before the call; both the success and error
    /// handlers undo both.
    /// </summary>
    private void RequestShopInfo(Action<Dictionary<string, object>> _onSuccess)
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        isRequesting = true;

        RequestUtil.Api("SHOP_EVENT",
                        _onSuccess,
                        OnError_RequestShopInfo);
    }

    private void SetRemainTime(Dictionary<string, object> _json)
    {
        // "remain" is read through ToString and int.Parse, so a missing key or a non-integer value
        // throws.
        int remainTime = int.Parse(_json["remain"].ToString());
        remainTimer.Set(remainTime);
    }

    /// <summary>
    /// Builds one ItemEventShopList.Data per entry of "items", passing the index i to its
    /// constructor. Keys mt, id, sid, slot, name and price are required; img, packages and lock are
    /// read only when Has finds them.
    /// </summary>
    private List<ScrollViewItemBase.DataBase> ParsingToItemDataList(Dictionary<string, object> _json)
    {
        List<ScrollViewItemBase.DataBase> outList = new List<ScrollViewItemBase.DataBase>();

        List<object> itemList = _json["items"] as List<object>;

        for (int i = 0; i < itemList.Count; i++)
        {
            Dictionary<string, object> item = itemList[i] as Dictionary<string, object>;

            TYPE_MONEY moneyType = (TYPE_MONEY)int.Parse(item["mt"].ToString());

            ItemEventShopList.Data data = new ItemEventShopList.Data(i);
            data.moneyType = moneyType;
            data.id = item["id"].ToString();
            data.sid = item["sid"].ToString();
            int packageSlot = int.Parse(item["slot"].ToString());
            // slot 1 means RandomBox; any other value means Package.
            data.productType = packageSlot == 1 ? ItemEventShopList.ProductType.RandomBox : ItemEventShopList.ProductType.Package;
            data.name = Localization2.Get(item["name"].ToString());
            data.price = int.Parse(item["price"].ToString());

            if (data.productType == ItemEventShopList.ProductType.RandomBox)
            {
                // For a random box, "remain" is "free|ad": "3|1" gives remainFree 3 and remainAd
                // 1. A value without '|' throws on index 1.
                var remainArr = item["remain"].ToString().Split('|');
                data.remainFree = int.Parse(remainArr[0]);
                data.remainAd = int.Parse(remainArr[1]);
            }

            if (item.Has("img"))
            {
                data.imgUrl = item["img"].ToString();
            }

            if (item.Has("packages"))
            {
                List<object> packages = item["packages"] as List<object>;

                for (int k = 0; k < packages.Count; k++)
                {
                    DReward reward = new DReward(packages[k] as Dictionary<string, object>);

                    data.rewardList.Add(reward);
                }
            }

            if (item.Has("lock"))
            {
                // lock 1 sets block; any other number clears it; an absent key leaves the default.
                data.block = 1 == int.Parse(item["lock"].ToString());
            }

            outList.Add(data);
        }

        return outList;
    }

    /// <summary>
    /// Clears the flag and the loading popup, then closes the panel; queued refreshes are not run.
    /// </summary>
    private void OnError_RequestShopInfo(TYPE_ERROR_MSG _type)
    {
        isRequesting = false;
        PopupControl.ToggleMiniLoadingPopup(false);
        OnClick_Close();
    }

    private void OnSuccess_RequestShopInfo(Dictionary<string, object> _json)
    {
        // Deferred until the opening tween completes. isRequesting stays true until then, so
        // refresh events arriving meanwhile are queued.
        DoAfterTweenCompleted(()=> {
            isRequesting = false;
            PopupControl.ToggleMiniLoadingPopup(false);
            SetRemainTime(_json);
            eventShopList.Init(ParsingToItemDataList(_json));

            if (0 < shopInfoRequestQueue.Count)
            {
                Action request = shopInfoRequestQueue[0];
                shopInfoRequestQueue.RemoveAt(0);

                request();
            }
        });
    }

    /// <summary>
    /// Runs immediately, without waiting on the tween, and swaps the data through SetDataList
    /// instead of rebuilding with Init.
    /// </summary>
    private void OnSuccess_RequestNewShopInfo(Dictionary<string, object> _json)
    {
        isRequesting = false;
        PopupControl.ToggleMiniLoadingPopup(false);
        SetRemainTime(_json);
        eventShopList.SetDataList(ParsingToItemDataList(_json));

        if (0 < shopInfoRequestQueue.Count)
        {
            Action request = shopInfoRequestQueue[0];
            shopInfoRequestQueue.RemoveAt(0);

            request();
        }
    }
    #endregion

    #region UI_EVENT_LISTENER

    private void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// Timer expiry, purchase success and item-enabled events all lead here.
    /// </summary>
    private void RequestNewShopInfo()
    {
        if (true == isRequesting)
        {
            shopInfoRequestQueue.Add(() =>
            {
                RequestShopInfo(OnSuccess_RequestNewShopInfo);
            });
        }
        else
        {
            RequestShopInfo(OnSuccess_RequestNewShopInfo);
        }
    }

    private void OnEndRemainTimeEventShop()
    {
        RequestNewShopInfo();
    }

    private void OnSuccessEventShopPurchase(EUIEvent _e)
    {
        RequestNewShopInfo();
    }

    private void OnEventShopItemEnabled(EUIEvent _e)
    {
        RequestNewShopInfo();
    }

    /// <summary>
    /// Opens a webview popup on UDWManager.cancelUrl; the result of OpenPopup is cast and used
    /// without a null check.
    /// </summary>
    private void OnClick_ReturnInfo()
    {
        ((PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject, historyWithMe)) as PanelWebViewBase).Init(UDWManager.cancelUrl, false);
    }
    #endregion
}
