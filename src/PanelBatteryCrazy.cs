/*
 * Shows the crazy battery count and its recharge countdown, choosing one of three widgets by
 * count, and sells batteries for 5 cubes. Update sets the widgets and labels from G.BATTERY, and
 * InitPanel runs it through StartTweenDelay. Buying goes through a confirm popup that is given the
 * method name ProcBuy. ProcBuy sends the BUY_BATTERY request while a mini loading popup is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelBatteryCrazy : BasePanel
{
    #region Property

    public UIWidget widBattery0;
    public UIWidget widBattery1234;
    public UIWidget widBattery5;

    public UILabel[] lblCount;
    public UILabel[] lblRemain;

    #endregion

    #region Method
    // Use this for initialization
    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        StartTweenDelay(() =>
        {
            Update();
        });
    }

    public override void LazyStart()
    {
        base.LazyStart();
        PopupControl.CloseBlockPopup();
    }

    void Update()
    {
        // A count of 0 shows widBattery0, 1 to 4 show widBattery1234, and 5 or more show
        // widBattery5.
        if (G.BATTERY.GetCount(TYPE_BATTERY.crazy) == 0)
        {
            NGUITools.SetActive(widBattery0.gameObject, true);
            NGUITools.SetActive(widBattery1234.gameObject, false);
            NGUITools.SetActive(widBattery5.gameObject, false);
        }
        else if (G.BATTERY.GetCount(TYPE_BATTERY.crazy) < 5)
        {
            NGUITools.SetActive(widBattery0.gameObject, false);
            NGUITools.SetActive(widBattery1234.gameObject, true);
            NGUITools.SetActive(widBattery5.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(widBattery0.gameObject, false);
            NGUITools.SetActive(widBattery1234.gameObject, false);
            NGUITools.SetActive(widBattery5.gameObject, true);
        }

        string remainTimeSt = "00:00";
        // The countdown only runs below 5 batteries. A full stock or a non-positive remaining time
        // leaves "00:00".
        if (G.BATTERY.GetCount(TYPE_BATTERY.crazy) < 5)
        {
            int remainTime = G.BATTERY.GetRemainTime(TYPE_BATTERY.crazy);
            if (remainTime > 0)
            {
                remainTimeSt = TimeUtil.ConvertTime(remainTime);
            }
        }

        NguiUtil.SetText(lblCount, G.BATTERY.GetCount(TYPE_BATTERY.crazy).ToString());
        NguiUtil.SetText(lblRemain, remainTimeSt);
    }

    public void OnClick_Buy()
    {
        // With 4 or fewer cubes, the need-cube popup opens instead of the purchase confirm.
        if (5 <= G.MONEY.cube)
        {
            PanelBuyConfirm buyConfirm = PopupControl.OpenPopup(TYPE_POPUP.buyConfirm, gameObject) as PanelBuyConfirm;
            buyConfirm.InitBatteryBuy(TYPE_MONEY.cube, 5, "ProcBuy");
        }
        else
        {
            PopupControl.OpenPopup(TYPE_POPUP.needCube, owner, historyWithMe);
        }
    }

    public void OnClick_Close()
    {
        DestroyWithTween();
    }

    /// <summary>
    /// Nothing in this class calls this directly. It is reached through the "ProcBuy" name string
    /// passed to InitBatteryBuy, so renaming it means updating that literal too.
    /// </summary>
    void ProcBuy()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam param = new DRequestParam();
        param.Add("bt", 2); // card: 1, crazy: 2, race: 3
        RequestUtil.Api("BUY_BATTERY", param.ToForm(), ProcBuy_Complete, ProcBuy_Error);
    }

    void ProcBuy_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    void ProcBuy_Complete(Dictionary<string, object> _json)
    {
        // Only hides the loading popup; the widgets and labels are redrawn by Update, not here.
        PopupControl.ToggleMiniLoadingPopup(false);
    }
    #endregion
}
