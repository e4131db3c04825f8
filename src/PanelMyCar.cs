/*
 * Character shop and selection panel. Init requests SHOP_CAR once the open tween starts, and on
 * success fills cubieShopList focused on the given pid. Each focus change goes through
 * OnFocusCubie, which updates the name, description and Select button; Select equips the focused
 * card and closes the panel. selectedItemPid holds the equipped pid from load time, so LazyDestroy
 * can announce a change. Gacha results come back through a callback and through the
 * COMPLETE_GATCHA_CUBIE listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelMyCar : BasePanel
{
    #region Inspector
    [SerializeField]
    private UIButton btnGatcha;
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnSelect;
    [SerializeField]
    private UIButton btnPrev;
    [SerializeField]
    private UIButton btnNext;
    [SerializeField]
    private UILabel lblName;
    [SerializeField]
    private UILabel lblDesc;
    [SerializeField]
    private UIWidget widSelect;
    [SerializeField]
    private UILabel lblCount;
    [SerializeField]
    private CubieShopList cubieShopList;
    #endregion

    /// <summary>
    /// Equipped pid when the list loaded; LazyDestroy compares against it.
    /// </summary>
    private int selectedItemPid;
    private int initFocusPid;
    private DProdCar focusedCubieInfo;

    public override void Close()
    {
        DestroyWithTween();
    }

    /// <summary>
    /// Focuses the currently equipped character.
    /// </summary>
    public void Init()
    {
        Init(G.ME.car.pid);
    }

    public void Init(int _focusPid)
    {
        StartTweenDelay(() => 
        {
            initFocusPid = _focusPid;
            ProcInit();
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        // 이벤트 리스너 등록
        G.ED.AddEventListener<EUIEvent>( CubieEventType.COMPLETE_GATCHA_CUBIE, OnCompleteCubieGatcha );

        // 이벤트 핸들러 초기화
        EventDelegate.Set(btnGatcha.onClick, OnClick_Gatcha);
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnSelect.onClick, OnClick_Select);
        EventDelegate.Set(btnPrev.onClick, OnClick_Prev);
        EventDelegate.Set(btnNext.onClick, OnClick_Next);
        base.InitPanel();
    }

    private void OnDestroy()
    {
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_GATCHA_CUBIE, OnCompleteCubieGatcha);
        }
    }

    void ProcInit()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // NOTE 요청
        RequestUtil.Api( "SHOP_CAR", ProcInit_Complete, ProcInit_Error );
    }

    /// <summary>
    /// Waits for the open tween, then hides loading and removes the panel without a closing tween.
    /// </summary>
    void ProcInit_Error( TYPE_ERROR_MSG _type )
    {
        // 트윈 없이 닫아줌
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            DestroyWithoutTween();
        });
    }

    /// <summary>
    /// Filling the list also waits for the open tween to finish.
    /// </summary>
    void ProcInit_Complete( Dictionary<string, object> _json )
    {
        DoAfterTweenCompleted(() =>
        {
            selectedItemPid = G.ME.car.pid;

            cubieShopList.Init(_json["items"] as List<object>, initFocusPid, OnFocusCubie);
            SetCubieCount();

            PopupControl.ToggleMiniLoadingPopup(false);
        });
    }

    /// <summary>
    /// If OnClick_Select changed G.ME.car since load, a ChangedCPE car event is sent before
    /// teardown.
    /// </summary>
    public override void LazyDestroy()
    {
        if (selectedItemPid != G.ME.car.pid)
        {
            G.ED.DispatchEvent<EUIEvent>(EventCreator.ChangedCPE(CreateParam.TYPE_CPE.CAR));
        }

        base.LazyDestroy();
    }

    private void SetCubieCount()
    {
        int curCount = cubieShopList.GetCurCubieCount();
        int totalCount = cubieShopList.GetTotalCubieCount();

        lblCount.text = string.Format("{0} / {1}", curCount, totalCount);
    }

    /// <summary>
    /// The select widget is shown only for an owned character that is not already equipped.
    /// </summary>
    private void UpdateStat()
    {
        lblName.text = focusedCubieInfo.card.name;
        lblDesc.text = focusedCubieInfo.card.descLong;

        NGUITools.SetActive(widSelect.gameObject, false);

        if (true == focusedCubieInfo.has &&
            G.ME.car.pid != focusedCubieInfo.card.pid)
        {
            NGUITools.SetActive(widSelect.gameObject, true);
        }
            
    }

    private void CenterOnByPid(int _pid)
    {
        cubieShopList.CenterOnByPid(_pid);
    }

    private void OnClick_Prev()
    {
        cubieShopList.CenterOnPrev();
    }

    private void OnClick_Next()
    {
        cubieShopList.CenterOnNext();
    }

    private void OnClick_Select()
    {
        G.ME.car = focusedCubieInfo.card;
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ChangeMyCharacterOnUI(G.ME.car.mid));
        Close();
    }

    private void OnClick_Close()
    {
        Close();
    }

    private void OnClick_Gatcha()
    {
        PanelGatcha panelGatcha = PopupControl.OpenPopup(TYPE_POPUP.gatcha, this.gameObject, historyWithMe) as PanelGatcha;
		panelGatcha.Init(OnSelectGatchaResult);
    }

    private void OnCompleteCubieGatcha(EUIEvent _e)
    {
        cubieShopList.UpdateCubieByGatcha(_e.gatchatResultJson);
        SetCubieCount();
    }

    /// <summary>
    /// A pet result replaces this panel with the pet inventory focused on that pet's group. A
    /// character result recenters the list unless it is already focused.
    /// </summary>
    private void OnSelectGatchaResult(GatchaType _gatchaType, int _gatchaItemID)
    {
        if (_gatchaType == GatchaType.Pet)
        {
            DestroyWithoutTween();
            PanelInvenBase panel = PopupControl.OpenPopup(TYPE_POPUP.invenPet ,this.gameObject) as PanelInvenBase;
            panel.Init(new DPet(_gatchaItemID, true).group, _gatchaItemID);
        }
        else
        {
            if (focusedCubieInfo.card.pid == _gatchaItemID)
            {
                return;
            }
            CenterOnByPid(_gatchaItemID);
        }
    }

    /// <summary>
    /// A repeat focus on the same pid is ignored, so the stats update and the focus event fire only
    /// on change; the first focus always passes because focusedCubieInfo starts null.
    /// </summary>
    private void OnFocusCubie(ScrollViewItemBase _item)
    {
        DProdCar cubieInfo = ((_item.data) as ItemShopCar.Data).cubieInfo;
        if (null != focusedCubieInfo &&
            focusedCubieInfo.card.pid == cubieInfo.card.pid)
        {
            return;
        }
        focusedCubieInfo = cubieInfo;
        UpdateStat();
        G.DispatchEvent<EUIEvent>(EventCreator.FocusCubieShopItem(cubieInfo.card.pid));
    }
}
