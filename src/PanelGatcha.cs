/*
 * Runs the gacha panel, which offers a cube-priced car ("Cubie") draw and a coin-priced pet draw.
 * On init it hides the price widgets, registers event listeners and requests "SHOP_GATCHA". After
 * the opening tween, the response is split into cubeGatcha and coinGatcha, and each price shows
 * either the ticket count or the money price. A draw click spends a ticket first, then money when
 * there is enough, and otherwise opens a need-cube or need-coin popup whose callbacks set a
 * pending flag that Show acts on. Draws post "BUY_GATCHA", open a result popup, and report the
 * chosen card's pid through the Init callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PanelGatcha : BasePanel
{
    [SerializeField] private GameObject     priceCubieTicket = null;
    [SerializeField] private UILabel        lblCubieTicketCount = null;
    [SerializeField] private GameObject     moneyPriceCubie = null;
    [SerializeField] private UILabel        lblMoneyPriceCubie = null;

    [SerializeField] private GameObject     pricePetTicket = null;
    [SerializeField] private UILabel        lblPetTicketCount = null;
    [SerializeField] private GameObject     moneyPricePet = null;
    [SerializeField] private UILabel        lblMoneyPricePet = null;

    [SerializeField] private GameObject     collectionEndMark = null;

    [SerializeField] private Transform coin = null;
    [SerializeField] private Transform pivotCoinAU = null;

    [SerializeField] private GameObject cube = null;

    /// <summary>
    /// Starts as a no-op, so selecting a result is harmless even when Init was never called.
    /// </summary>
    private Action<GatchaType, int> onSelectGatchaResult = (GatchaType _gatchaType, int _gatchaResultID) => { };

    /// <summary>
    /// Both products are assigned only in ProcInit_Complete. Until then they are null, and any
    /// price read from them throws.
    /// </summary>
    private DProdGatcha cubeGatcha;
    private DProdGatcha coinGatcha;

    /// <summary>
    /// Set when a draw request is sent and passed to onSelectGatchaResult when a card is chosen.
    /// </summary>
    private GatchaType gatchaType = GatchaType.None;

    /// <summary>
    /// Set by a need-cube or need-coin popup's onPurchase. Show consumes and clears them, but only
    /// when no shop is open.
    /// </summary>
    private bool purchaseMoneyForCubie = false;
    private bool purchaseMoneyForPet = false;

    /// <summary>
    /// Toggled by the OPEN/CLOSE_SHOP events. While either is true, Show leaves the pending flags
    /// untouched.
    /// </summary>
    private bool openShopCube = false;
    private bool openShopCoin = false;

    public PanelGatcha() : base()
    {
    }

    /// <summary>
    /// Replaces the result callback. It is read only when a card is chosen, so calling this after
    /// the panel has opened still works.
    /// </summary>
    public void Init(Action<GatchaType, int> _onSelectGatchaResult)
    {
        onSelectGatchaResult = _onSelectGatchaResult;
    }

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        // Unlike the event shop, listeners and the request start before base.InitPanel; the
        // response handlers wait for the tween through DoAfterTweenCompleted.
        autoStartTween = false;

        // All price widgets stay hidden until server data decides between ticket and money
        // display.
        NGUITools.SetActive(collectionEndMark, false);
        NGUITools.SetActive(priceCubieTicket, false);
        NGUITools.SetActive(moneyPriceCubie, false);
        NGUITools.SetActive(pricePetTicket, false);
        NGUITools.SetActive(moneyPricePet, false);

        AddListeners();

        RequestInfo();

        base.InitPanel();

        StartTweenDelay(() =>
        {
        });

        // Tutorial checks run after the opening tween, cube draw first and then pet draw.
        DoAfterTweenCompleted(() =>
        {
            // 큐브 뽑기 튜토리얼 체크
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideGatcha);

            // 펫 뽑기 튜토리얼 체크
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideGatchaPet);
        });
    }

    /// <summary>
    /// Retries a draw that was waiting on a currency purchase. For example, with
    /// purchaseMoneyForCubie set, a price of 100 and 150 cube, it draws; with 80 cube nothing
    /// happens. The cube flag is checked first and the pet flag only when it is false. Both flags
    /// are cleared whether or not a draw happened.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (false == (openShopCoin || openShopCube))
        {
            if (true == purchaseMoneyForCubie)
            {
                if (cubeGatcha.price <= G.MONEY.cube)
                {
                    GatchaCubieByMoney();
                }
            }
            else if (true == purchaseMoneyForPet)
            {
                if (coinGatcha.price <= G.MONEY.coin)
                {
                    GatchaPetByMoney();
                }
            }

            purchaseMoneyForCubie = false;
            purchaseMoneyForPet = false;
        }
    }

    #region PRIVATE

    private void OnDestroy()
    {
        RemoveListeners();
    }

    private void AddListeners()
    {
        G.ED.AddEventListener(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_CUBIE, OnClickCloseGatchaResult);
        G.ED.AddEventListener(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_PET, OnClickCloseGatchaResult);

        G.ED.AddEventListener(CubieEventType.CLICK_GATCHA_BTN_CUBIE, OnClickGatchaBtnCubie);
        G.ED.AddEventListener(CubieEventType.CLICK_GATCHA_BTN_PET, OnClickGatchaBtnPet);

        G.ED.AddEventListener(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.AddEventListener(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);

        G.ED.AddEventListener(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.AddEventListener(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
    }

    private void RemoveListeners()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_CUBIE, OnClickCloseGatchaResult);
            G.ED.RemoveEventListener(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_PET, OnClickCloseGatchaResult);

            G.ED.RemoveEventListener(CubieEventType.CLICK_GATCHA_BTN_CUBIE, OnClickGatchaBtnCubie);
            G.ED.RemoveEventListener(CubieEventType.CLICK_GATCHA_BTN_PET, OnClickGatchaBtnPet);

            G.ED.RemoveEventListener(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
            G.ED.RemoveEventListener(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);

            G.ED.RemoveEventListener(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
            G.ED.RemoveEventListener(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        }
    }

    /// <summary>
    /// The loading popup shown here is hidden by either handler once the tween completes.
    /// </summary>
    private void RequestInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        RequestUtil.Api("SHOP_GATCHA",
                         ProcInit_Complete,
                         ProcInit_Error);
    }

    /// <summary>
    /// On failure, hides the loading popup after the tween and destroys the panel without a closing
    /// tween.
    /// </summary>
    private void ProcInit_Error(TYPE_ERROR_MSG _type)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            DestroyWithoutTween();
        });
    }

    private void ProcInit_Complete(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            List<object> items = _json["items"] as List<object>;
            // Items are sorted by money type: cube goes to cubeGatcha and coin to coinGatcha,
            // other types are ignored, and a later item of the same type overwrites an earlier
            // one.
            foreach (object item in items)
            {
                DProdGatcha prod = new DProdGatcha(item as Dictionary<string, object>);
                if (TYPE_MONEY.cube == prod.moneyType)
                {
                    cubeGatcha = prod;
                }
                else if (TYPE_MONEY.coin == prod.moneyType)
                {
                    coinGatcha = prod;
                }
            }

            // The close button is wired only after data arrives, so it has no callback while the
            // request is pending.
            NguiUtil.SetButtonCallback(transform, "TopRight/BtnClose", OnClick_Close);
            SetCubiePrice();
            SetPetPrice();
            InitBuyable();
            InitCollectionEndMark();
        });
    }

    /// <summary>
    /// Adds a new LabelStyleBuyable to each money label and gives it the matching currency and
    /// price; it runs once, from ProcInit_Complete.
    /// </summary>
    private void InitBuyable()
    {
        LabelStyleBuyable comp = lblMoneyPriceCubie.gameObject.AddComponent<LabelStyleBuyable>();
        comp.Init(lblMoneyPriceCubie);
        comp.SetData(TYPE_MONEY.cube, cubeGatcha.price);

        comp = lblMoneyPricePet.gameObject.AddComponent<LabelStyleBuyable>();
        comp.Init(lblMoneyPricePet);
        comp.SetData(TYPE_MONEY.coin, coinGatcha.price);
    }

    /// <summary>
    /// The mark appears only when both collections are full. With 30 of 30 cars but 19 of 20 pets,
    /// it returns early and the mark stays hidden.
    /// </summary>
    private void InitCollectionEndMark()
    {
        if (G.ME.carCount < Singleton<TableCardCar>.instance.count || G.ME.petCount < Singleton<TableCardPet>.instance.count)
        {
            return;
        }

        NGUITools.SetActive(collectionEndMark, true);
    }

    /// <summary>
    /// Hides both widgets, then shows the ticket count when at least one car ticket is held,
    /// otherwise the cube price. It runs again after each draw, so using the last ticket switches
    /// the display to the money price.
    /// </summary>
    private void SetCubiePrice()
    {
        NGUITools.SetActive(priceCubieTicket, false);
        NGUITools.SetActive(moneyPriceCubie, false);
        int count = G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket);
        if (0 < count)
        {
            NGUITools.SetActive(priceCubieTicket, true);
            lblCubieTicketCount.text = count.ToString("N0");
            return;
        }

        NGUITools.SetActive(moneyPriceCubie, true);
        lblMoneyPriceCubie.text = cubeGatcha.price.ToString("N0");
    }

    /// <summary>
    /// Same as SetCubiePrice, using pet tickets and the coin price.
    /// </summary>
    private void SetPetPrice()
    {
        NGUITools.SetActive(pricePetTicket, false);
        NGUITools.SetActive(moneyPricePet, false);
        int count = G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket);
        if (0 < count)
        {
            NGUITools.SetActive(pricePetTicket, true);
            lblPetTicketCount.text = count.ToString("N0");
            return;
        }

        NGUITools.SetActive(moneyPricePet, true);
        lblMoneyPricePet.text = coinGatcha.price.ToString("N0");
    }

    /* ========================================================================= */
    /* Cubie                                                                     */
    /* ========================================================================= */
    public void OnClick_Cubie()
    {
        // The order is ticket, then money, then the need-cube popup. Only the money path reports
        // TrackBuy.
        if (0 < G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket))
        {
            ProcGatchaCubie();
            return;
        }

        if (cubeGatcha.price <= G.MONEY.cube)
        {
            GatchaCubieByMoney();
            return;
        }

        // The popup's onPurchase only sets the pending flag; the draw itself happens later in Show
        // after the price check.
        PanelNeedCube needCubePanel = PopupControl.OpenPopup(TYPE_POPUP.needCube, owner) as PanelNeedCube;
        needCubePanel.onPurchase = () =>
        {
            purchaseMoneyForCubie = true;
        };
    }

    /* ========================================================================= */
    /* Pet                                                                     */
    /* ========================================================================= */
    public void OnClick_Pet()
    {
        if (0 < G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket))
        {
            ProcGatchaPet();
            return;
        }

        if (coinGatcha.price <= G.MONEY.coin)
        {
            GatchaPetByMoney();
            return;
        }

        // The popup is told the coin price the draw needs.
        PanelNeedCoin coinNeedPanel = PopupControl.OpenPopup(TYPE_POPUP.needCoin, owner) as PanelNeedCoin;
        coinNeedPanel.Init(coinGatcha.price);

        // 코인 구입창에서 코인을 구매한 경우
        coinNeedPanel.onPurchase = () =>
        {
            // After a coin purchase, the popup closes itself only when coins now cover the price.
            // The pending flag is set either way, and Show checks the price again.
            if (coinGatcha.price <= G.MONEY.coin)
            {
                coinNeedPanel.Close();
            }
            purchaseMoneyForPet = true;
        };

        // 코인 구입창이 큐브를 통해서 코인을 구매하기 위한 팝업을 오픈한 경우
        coinNeedPanel.onPurchaseByCube = () =>
        {
            // When coins were bought through cube, the draw happens right here if affordable,
            // without using the pending flag.
            if (coinGatcha.price <= G.MONEY.coin)
            {
                GatchaPetByMoney();
            }
        };

        // After the needed cube is bought, the need-coin popup's buy button is triggered again to
        // finish the coin purchase.
        coinNeedPanel.onPurchaseNeededCube = () =>
        {
            coinNeedPanel.ClickBtn_Buy();
        };
    }

    private void GatchaCubieByMoney()
    {
        AnalyticService.TrackBuy("GATCHA_CAR", 1, string.Empty);
        ProcGatchaCubie();
    }

    private void GatchaPetByMoney()
    {
        AnalyticService.TrackBuy("GATCHA_PET", 1, string.Empty);
        ProcGatchaPet();
    }

    private void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// gatchaType is recorded before the request. gt 1 is the car draw and gt 2 the pet draw.
    /// </summary>
    private void ProcGatchaCubie()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        gatchaType = GatchaType.Cubie;
        DRequestParam param = new DRequestParam();
        param.Add("gt", 1);
        RequestUtil.Api("BUY_GATCHA"
                        , param.ToForm()
                        , ProcGatchaCubie_Complete
                        , ProcGatchaCubie_Error);
    }

    /// <summary>
    /// A failed draw closes the whole panel with a tween.
    /// </summary>
    private void ProcGatchaCubie_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    private void ProcGatchaCubie_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // analytics
        AnalyticService.TrackBuyComplete("GATCHA_CAR", 1, string.Empty);

        SetCubiePrice();

        // Only the first entry of "result" goes into the completion event, while the whole list
        // goes to the result popup; an empty list throws here.
        Dictionary<string, object> selectedResult = (_json["result"] as List<object>)[0] as Dictionary<string, object>;
        G.ED.DispatchEvent(EventCreator.CompleteGatcha_Cubie(selectedResult));

        // The result popup's selection callback destroys this panel and forwards the chosen card's
        // pid.
        PanelResultCardpackCar panel = PopupControl.OpenPopup(TYPE_POPUP.carCardpackResult, owner, history) as PanelResultCardpackCar;
        panel.Init(_json["result"] as List<object>, OnSelectGatchaResultCubie);
    }

    private void OnSelectGatchaResultCubie(DCar _card)
    {
        // The panel is destroyed before the callback runs, so the callback must not depend on this
        // panel.
        DestroyWithoutTween();
        onSelectGatchaResult(gatchaType, _card.pid);
    }

    private void ProcGatchaPet()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        gatchaType = GatchaType.Pet;
        DRequestParam param = new DRequestParam();
        param.Add("gt", 2);
        RequestUtil.Api("BUY_GATCHA"
                        , param.ToForm()
                        , ProcGatchaPet_Complete
                        , ProcGatchaPet_Error);
    }

    private void ProcGatchaPet_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    /// <summary>
    /// Mirrors ProcGatchaCubie_Complete for pets: it hides the loading popup, refreshes the pet
    /// price, dispatches the pet event and opens the pet result popup.
    /// </summary>
    private void ProcGatchaPet_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        // analytics
        AnalyticService.TrackBuyComplete("GATCHA_PET", 1, string.Empty);

        SetPetPrice();

        Dictionary<string, object> selectedResult = (_json["result"] as List<object>)[0] as Dictionary<string, object>;
        G.ED.DispatchEvent(EventCreator.CompleteGatcha_Pet(selectedResult));

        PanelResultCardpackPet panel = PopupControl.OpenPopup(TYPE_POPUP.petCardpackResult, owner, history) as PanelResultCardpackPet;
        panel.Init(_json["result"] as List<object>, OnSelectGatchaResultPet);
    }

    private void OnSelectGatchaResultPet(DPet _card)
    {
        DestroyWithoutTween();
        onSelectGatchaResult(gatchaType, _card.pid);
    }
    #endregion

    #region EVENT
    /// <summary>
    /// Closing either result popup destroys the panel without calling onSelectGatchaResult.
    /// </summary>
    private void OnClickCloseGatchaResult(EUIEvent _e)
    {
        DestroyWithoutTween();
    }

    /// <summary>
    /// Event-driven buttons use the same ticket, money and popup logic as direct clicks.
    /// </summary>
    private void OnClickGatchaBtnCubie(EUIEvent _e)
    {
        OnClick_Cubie();
    }

    private void OnClickGatchaBtnPet(EUIEvent _e)
    {
        OnClick_Pet();
    }

    private void OnOpenShopCube(EUIEvent _e)
    {
        openShopCube = true;
    }

    private void OnCloseShopCube(EUIEvent _e)
    {
        openShopCube = false;
    }

    private void OnOpenShopCoin(EUIEvent _e)
    {
        openShopCoin = true;
    }

    private void OnCloseShopCoin(EUIEvent _e)
    {
        openShopCoin = false;
    }
    #endregion
}
