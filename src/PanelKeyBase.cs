/*
 * Drives a key shop popup whose subclasses supply key counts, limits, refill time, currency and
 * price through the abstract getters. Init stores the completion callback and, after the opening
 * tween delay, wires the buttons and draws the mode and price, while Update redraws the refill
 * timer each frame. Buying checks money, then opens a confirm or top-up popup, and a successful
 * BUY_BATTERY request opens the purchase result popup. Watching an ad keeps a block screen up
 * until the WATCH_AD claim returns or the ad fails.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

// 오른쪽 끝에 사탕표시 있는 상점 패널을 오픈할 때 사용하는 패널클래스입니다
public abstract class PanelKeyBase : BasePanel
{
    private enum Mode
    {
        None = -1,
        Zero,
        LessThanMax,
        Full
    }

    // 레퍼런스
    [SerializeField] private UIButton btnClose;
    [SerializeField] private UIButton btnBuy;
    [SerializeField] private UIButton btnAD;
    [SerializeField] private GameObject btnInvailidAd;
    [SerializeField] private GameObject modeZero;
    [SerializeField] private GameObject modeLessThanMax;
    [SerializeField] private GameObject modeFull;

    [SerializeField] private UILabel lblPrice;
    [SerializeField] private UILabel[] lblCountList;
    [SerializeField] private UILabel[] lblRemainList;
    
    [SerializeField] private UISprite moneyIcon;
    [SerializeField] private Transform pivotMoneyAU;

    private LabelStyleBuyable labelStyleBuyable;

    // Fields
    private System.Action onFinishPurchasingKey = () => { };

    // props
    protected abstract int GetKeyAmount();
    protected abstract int GetMaxKeyAmount();
    protected abstract int GetBuyableAmount();
    protected abstract int GetRemainTime();
    protected abstract TYPE_BATTERY GetKeyType();

    protected abstract bool IsMoneyEnough();
    protected abstract TYPE_MONEY GetMoneyTypeToBuyKey();
    protected abstract int GetPriceToBuyKey();

    #region Methods_public
    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init() { Init(() => { }); }
    /// <summary>
    /// Everything that touches references runs inside the StartTweenDelay callback, so buttons are
    /// wired and labels drawn only after the delay; a new price style component is added on each
    /// call.
    /// </summary>
    public void Init(System.Action _onFinishPurchasingKey)
    {
        onFinishPurchasingKey = _onFinishPurchasingKey;
        StartTweenDelay(() => {
            CheckField();

            labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
            labelStyleBuyable.Init(lblPrice);

            EventDelegate.Set(btnClose.onClick, OnClick_Close);
            EventDelegate.Set(btnBuy.onClick, OnClick_Buy);
            EventDelegate.Set(btnAD.onClick, OnClick_AD);

            SetMode();
            SetKeyPrice();
        });
    }

    protected override void InitPanel()
    {
        // Set before the base call so base.InitPanel already sees the tween as not auto-started;
        // Init starts it through StartTweenDelay instead.
        autoStartTween = false;
        base.InitPanel();
    }

    /// <summary>
    /// Runs every frame, even before Init's delayed callback has run.
    /// </summary>
    void Update()
    {
        SetRemainTime();
    }

    #endregion

    #region Methods_override

    /// <summary>
    /// Only logs missing references; execution goes on, and a null one fails later where it is
    /// used.
    /// </summary>
    void CheckField()
    {
        if (null == btnClose) { Debug.LogError("btnClose is null"); }
        if (null == btnBuy) { Debug.LogError("btnBuy is null"); }
        if (null == modeZero) { Debug.LogError("modeZero is null"); }
        if (null == modeLessThanMax) { Debug.LogError("modeLessThanMax is null"); }
        if (null == modeFull) { Debug.LogError("modeFull is null"); }
        if (null == lblPrice) { Debug.LogError("lblPrice is null"); }
        if (null == lblCountList) { Debug.LogError("lblCountList is null"); }
        if (null == lblRemainList) { Debug.LogError("lblRemainList is null"); }
    }


    #endregion

    #region Methods
    /// <summary>
    /// Exactly one of the three mode objects ends up active. Example with a maximum of 5: 0 keys
    /// shows modeZero, 3 keys modeLessThanMax, and 5 or more modeFull.
    /// </summary>
    void SetMode()
    {
        NGUITools.SetActive(modeZero, false);
        NGUITools.SetActive(modeLessThanMax, false);
        NGUITools.SetActive(modeFull, false);

        int count = GetKeyAmount();
        if (0 == count)
        {
            // With no keys, the first count label shows how many keys a purchase gives, not the
            // current count.
            lblCountList[0].text = GetBuyableAmount().ToString();

            NGUITools.SetActive(modeZero, true);

            btnAD.gameObject.SetActive(false);
            // Both ad buttons are hidden first, then exactly one is shown, depending on whether
            // the ad request failed.
            btnInvailidAd.SetActive(false);

            //request보다 보여주는게 먼저 일어날 수 있음
            if (SingletonMB<FyberManager>.instance.requestFail)
            {
                btnInvailidAd.SetActive(true);
            }
            else
            {
                btnAD.gameObject.SetActive(true);
            }
        }
        else
        {
            if (count < GetMaxKeyAmount())
            {
                NGUITools.SetActive(modeLessThanMax, true);
                SetKeyAmount();
            }
            else
            {
                NGUITools.SetActive(modeFull, true);
                SetKeyAmount();
            }
        }

    }

    void SetRemainTime()
    {
        string time = "00:00";
        // The timer runs only while keys are below the maximum and time is left; a full stock or a
        // zero or negative remaining time shows "00:00".
        if (GetKeyAmount() < GetMaxKeyAmount())
        {
            int sec = GetRemainTime();
            if (sec > 0)
            {
                time = TimeUtil.ConvertTime(sec);
            }
        }

        NguiUtil.SetText(lblRemainList, time);
    }

    void SetKeyAmount()
    {
        NguiUtil.SetText(lblCountList, GetKeyAmount().ToString());
    }

    void SetKeyPrice()
    {
        SetMoneyIcon();

        int price = GetPriceToBuyKey();
        lblPrice.text = price.ToString();

        // Uses the label style component added in Init, so this must run after that component
        // exists.
        labelStyleBuyable.SetData(GetMoneyTypeToBuyKey(), price);
    }

    void SetMoneyIcon()
    {
        // Only coin and cube have icons; any other money type keeps the sprite already set.
        switch (GetMoneyTypeToBuyKey())
        {
            case TYPE_MONEY.coin: moneyIcon.spriteName = "Icon_Coin"; break;
            case TYPE_MONEY.cube: moneyIcon.spriteName = "Icon_Gem"; break;
        }
    }

    void OpenPanel_Purchase(int _purchaseCount)
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.keyPurchaseConfirm, gameObject) as PanelKeyPurchaseConfirm;
        panel.Init(GetKeyType(), _purchaseCount, onFinishPurchasingKey);
    }


    void OnClick_Close()
    {
        Close();
    }

    void OnClick_Buy()
    {
        TYPE_MONEY moneyType = GetMoneyTypeToBuyKey();

        // Without enough money, cube opens the gem top-up, and every other type opens the coin
        // top-up with the needed price.
        if (IsMoneyEnough())
        {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.buyConfirm, gameObject) as PanelBuyConfirm;
            // The string matches the RequestToBuyKey method name, so renaming that method breaks
            // the link from the confirm popup.
            panel.InitBatteryBuy(moneyType, GetPriceToBuyKey(), "RequestToBuyKey");
        }
        else
        {
            if (TYPE_MONEY.cube == moneyType)
            {
                PopupControl.OpenPopup(TYPE_POPUP.needCube, owner, historyWithMe);
            }
            else
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin, owner, historyWithMe) as PanelNeedCoin;
                panel.Init(GetPriceToBuyKey());
            }
        }
    }

    void RequestToBuyKey()
    {
        // Both request callbacks hide this loading popup again.
        PopupControl.ToggleMiniLoadingPopup(true);

        AnalyticService.TrackBuy("KEY_" + (int)GetKeyType());

        var param = new DRequestParam();
        param.Add("bt", (int)GetKeyType());
        RequestUtil.Api("BUY_BATTERY", param.ToForm(), 
            OnSuccess_RequestToBuyKey, OnError_RequestToBuyKey);
    }
                
    void OnError_RequestToBuyKey(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }
    
    void OnSuccess_RequestToBuyKey(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.TrackBuyComplete("KEY_" + (int)GetKeyType());

        Close();
        // The result popup gets the buyable amount, the same count that zero mode shows.
        OpenPanel_Purchase(GetBuyableAmount());
    }


    // 광고
    void OnClick_AD()
    {
        ProcWatch();
    }

    void ProcWatch()
    {
        // Input stays blocked from here until the ad result or the claim callback closes the block
        // screen.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        AnalyticService.TrackWatch("KEY_" + (int)GetKeyType());

        bool available = SingletonMB<FyberManager>.instance.available;
        if (available == false)
        {
            // An unavailable ad service is reset before WatchAd is called.
            SingletonMB<FyberManager>.instance.Reset();
        }

        SingletonMB<FyberManager>.instance.WatchAd(ProcWatch_Complete);
    }

    void ProcWatch_Complete(TYPE_AD_RESULT _result)
    {
        // On success the block screen stays up through the WATCH_AD request. Any other result
        // closes it, and only an error result also shows the ad error popup, so other outcomes
        // close silently.
        if (_result == TYPE_AD_RESULT.success)
        {
            var param = new DRequestParam();
            param.Add("scene", 1);
            param.Add("pcode", (int)GetKeyType());
            RequestUtil.Api("WATCH_AD", param.ToForm(), ProcClaim_Complete, ProcClaim_Error);
        }
        else
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            if (_result == TYPE_AD_RESULT.error)
            {
                PopupControl.OpenPopup(TYPE_POPUP.adError, gameObject);
            }
        }
    }

    void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        Close();
    }

    void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        AnalyticService.TrackWatchComplete("KEY_" + (int)GetKeyType());
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        Close();
        // A claimed ad always grants exactly one key.
        OpenPanel_Purchase(1);
    }

    #endregion
}
