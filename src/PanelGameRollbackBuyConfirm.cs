/*
 * Revive offer shown after a crash, with a countdown that gives up by itself. The player can
 * revive with a free revive item, with cubes, or by watching an ad. Every success ends in
 * Rollback, which reports TYPE_REVIVE.watch to the owner. Close, countdown expiry and server
 * errors report TYPE_REVIVE.none. Shop open and close events are tracked so that, after cubes are
 * bought from the need-cube popup, Show retries the paid revive only once no shop is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelGameRollbackBuyConfirm : BasePanel
{
    [SerializeField] UIWidget widAdValid;
    [SerializeField] UIWidget widAdInvalid;
    [SerializeField] UILabel countLabel;
    [SerializeField] AudioSource sfxContinue;
    [SerializeField] GameObject freeRoot;
    [SerializeField] UILabel lblFreeCount;
    [SerializeField] GameObject noFreeRoot;
    [SerializeField] Character3DView cubieView;
    [SerializeField] UILabel lblPrice;
    [SerializeField] LabelStyleBuyable lblCubePriceStyle;
    [SerializeField] UIButton btnMoney;
    [SerializeField] Transform pivotMoneyAU;
    /// <summary>
    /// The countdown shows 10 down to 0, eleven one-second ticks, before closing the panel.
    /// </summary>
    private readonly int BEGIN_COUNT = 10;
    private Transform cubieTransform;
    private bool purchaseMoneyForRevive = false;
    private bool openShopCube = false;
    private bool openShopCoin = false;

    public override void Close()
    {
        // DontRequireReceiver keeps an owner without ProcRollback from causing an error.
        owner.SendMessage("ProcRollback", TYPE_REVIVE.none, SendMessageOptions.DontRequireReceiver);
        this.DestroyWithoutTween();
    }

    public override void Show()
    {
        base.Show();
        // purchaseMoneyForRevive is set by the need-cube popup's purchase callback. It is cleared
        // before the check, so the paid revive is tried only once; if the balance is still short,
        // nothing more happens here.
        if(!this.openShopCoin && !this.openShopCube && this.purchaseMoneyForRevive)
        {
            this.purchaseMoneyForRevive = false;
            if(G.MONEY.IsEnough(G.PRICE.retryRevive))
            {
                RequestReviveByMoney();
            }
        }
    }

    protected override void InitPanel()
    {
        this.autoStartTween = false;
        InitPrice();
        base.InitPanel();
        this.cubieTransform = cubieView.gameObject.transform;
        cubieView.CreateModel(G.ME.car.mid, false);
        cubieView.SetAnimation("Crash2");
        G.ED.AddEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        // Puts the crashed model on a random side, at an x between -580 and -380 or between 380
        // and 580, keeping y and z.
        if(NGUITools.RandomRange(0, 1) == 0)
        {
            this.cubieTransform.localPosition = new Vector3(UnityEngine.Random.Range(-580f, -380f),
                this.cubieTransform.localPosition.y, this.cubieTransform.localPosition.z);
        } else
        {
            this.cubieTransform.localPosition = new Vector3(UnityEngine.Random.Range(380f, 580f),
                this.cubieTransform.localPosition.y, this.cubieTransform.localPosition.z);
        }
        this.lblCubePriceStyle.Init(this.lblPrice);
        this.lblCubePriceStyle.SetData(TYPE_MONEY.cube, G.PRICE.retryRevive.price);
        // The buttons and the starting count label are set after the tween delay; the countdown
        // itself starts in LazyStart.
        StartTweenDelay(() =>
        {
            InitButtons();
            this.countLabel.text = this.BEGIN_COUNT.ToString();
        });
    }

    public override void LazyStart()
    {
        base.LazyStart();
        StartCount();
    }
        
    void OnDestroy()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        }
    }

    private void InitButtons()
    {
        NGUITools.SetActive(this.widAdValid.gameObject, false);
        NGUITools.SetActive(this.widAdInvalid.gameObject, false);
        // If the last ad request failed, the ad manager is reset and the unavailable widget is
        // shown instead of the watch button.
        if(SingletonMB<FyberManager>.instance.requestFail)
        {
            SingletonMB<FyberManager>.instance.Reset();
            NGUITools.SetActive(this.widAdInvalid.gameObject, true);
        } else
        {
            NGUITools.SetActive(this.widAdValid.gameObject, true);
        }
    }

    private void StartCount()
    {
        // The coroutine is started by name so that StopCount can stop it by the same name.
        StartCoroutine("StartCount_Coroutine");
    }

    private void StopCount()
    {
        StopCoroutine("StartCount_Coroutine");
    }

    IEnumerator StartCount_Coroutine()
    {
        int _curCount = BEGIN_COUNT;
        while(0 <= _curCount)
        {
            sfxContinue.Play();
            countLabel.text = _curCount.ToString();
            _curCount--;
            yield return new WaitForSeconds(1f);
        }
        Close();
    }

    private void InitPrice()
    {
        NGUITools.SetActive(freeRoot, false);
        NGUITools.SetActive(noFreeRoot, false);
        // A positive revive item count shows the free option with that count; otherwise the paid
        // option is shown.
        int _count = G.ME.GetItemCount(TYPE_REWARD.revive);
        if(0 < _count)
        {
            NGUITools.SetActive(freeRoot, true);
            lblFreeCount.text = _count.ToString();
        } else
        {
            NGUITools.SetActive(noFreeRoot, true);
        }
    }

    #region Click Events
    public void OnClick_Close()
    {
        StopCount();
        Close();
    }

    /// <summary>
    /// Order of preference: a free revive item, then cubes if the balance is enough, otherwise the
    /// need-cube popup. Closing that popup restarts the countdown, and buying cubes lets Show retry
    /// the paid revive.
    /// </summary>
    public void OnClick_Play()
    {
        StopCount();
        if(G.ME.GetItemCount(TYPE_REWARD.revive) > 0)
        {
            ProcBuy();
        } else if(G.MONEY.IsEnough(G.PRICE.retryRevive))
        {
            RequestReviveByMoney();
        } else
        {
            PanelNeedCube _panel = PopupControl.OpenPopup(TYPE_POPUP.needCube) as PanelNeedCube;
            _panel.onClickClose = () => this.StartCount();
            _panel.onPurchase = () => this.purchaseMoneyForRevive = true;
        }
    }

    public void OnClick_Watch()
    {
        StopCount();
        ProcWatch();
    }
    #endregion
    #region Money Request
    private void RequestReviveByMoney()
    {
        // The paid path sends the same buy request as the item path, after tracking the purchase
        // for analytics.
        AnalyticService.TrackBuy("REVIVE", 1, G.stageId.ToString());
        ProcBuy();
    }
    #endregion
    #region Buy Item Request
    private void ProcBuy()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam _buyParam = new DRequestParam();
        _buyParam.Add("stage", G.stageId);
        RequestUtil.Api("ITEM_BUY_RETRY_REVIVE", _buyParam.ToForm(), ProcBuy_Complete, ProcBuy_Error);
    }

    private void ProcBuy_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }

    private void ProcBuy_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.TrackUse("REVIVE", 1, G.stageId.ToString());
        Rollback();
    }
    #endregion
    #region Watch AD Request
    private void ProcWatch()
    {
        // The block popup covers the screen until the ad result arrives; the ad manager is reset
        // first if it reports no ad available.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        AnalyticService.TrackWatch("REVIVE", G.stageId.ToString());
        bool _available = SingletonMB<FyberManager>.instance.available;
        if(!_available)
        {
            SingletonMB<FyberManager>.instance.Reset();
        }
        SingletonMB<FyberManager>.instance.WatchAd(ProcWatch_Complete);
    }

    private void ProcWatch_Complete(TYPE_AD_RESULT _result)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // On success the server is asked to grant the revive, with scene 2 and the stage id. An
        // error opens the ad-error popup, and any other result only removes the block popup.
        if(_result == TYPE_AD_RESULT.success)
        {
            PopupControl.ToggleMiniLoadingPopup(true);
            DRequestParam _params = new DRequestParam();
            _params.Add("scene", 2);
            _params.Add("pcode", G.stageId);
            RequestUtil.Api("WATCH_AD", _params.ToForm(), ProcClaim_Complete, ProcClaim_Error);
        } else if(_result == TYPE_AD_RESULT.error)
        {
            PopupControl.OpenPopup(TYPE_POPUP.adError, gameObject);
        }
    }

    private void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }

    private void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.TrackWatchComplete("REVIVE", G.stageId.ToString());
        Rollback();
    }
    #endregion
    public void Rollback()
    {
        // Every revive path, whether item, cubes or ad, reports TYPE_REVIVE.watch here.
        owner.SendMessage("ProcRollback", TYPE_REVIVE.watch, SendMessageOptions.DontRequireReceiver);
        this.DestroyWithoutTween();
    }
    /// <summary>
    /// The shop flags keep Show from retrying the paid revive while a shop is still open.
    /// </summary>
    private void OnOpenShopCube(EUIEvent _e)
    {
        this.openShopCube = true;
    }
    private void OnCloseShopCube(EUIEvent _e)
    {
        this.openShopCube = false;
    }
    private void OnOpenShopCoin(EUIEvent _e)
    {
        this.openShopCoin = true;
    }
    private void OnCloseShopCoin(EUIEvent _e)
    {
        this.openShopCoin = false;
    }
}
