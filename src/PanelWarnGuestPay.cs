/*
 * Warning shown to guests before a purchase, with close, pay and login buttons wired in Awake. Pay
 * destroys the panel without a tween and runs onClick_Play. Login opens settings on the account
 * tab, forwards its close to onCloseSettingPopup, then destroys this panel.
 */
using System;
using UnityEngine;

public class PanelWarnGuestPay : BasePanel 
{
    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UIButton btnPay;

    [SerializeField]
    private UIButton btnLogin;

    /// <summary>
    /// Empty default delegates let the panel invoke these without null checks.
    /// </summary>
    public System.Action onClick_Play = delegate 
    {
    };

    public System.Action onCloseSettingPopup = delegate
    {
    };

    public override void Close()
    {
        this.DestroyWithTween();
    }

    private void Awake()
    {
        EventDelegate.Set(this.btnClose.onClick, this.Close);
        EventDelegate.Set(this.btnPay.onClick, this.OnClick_Pay);
        EventDelegate.Set(this.btnLogin.onClick, this.OnClick_Login);
    }

    private void OnClick_Pay()
    {
        this.DestroyWithoutTween();
        this.onClick_Play();
    }

    private void OnClick_Login()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.setting, this.gameObject) as PanelSetting;
        panel.Init(PanelSetting.TabType.Account);
        panel.OnClosePanel = OnClosePanel_Setting;
        this.DestroyWithoutTween();
    }

    private void OnClosePanel_Setting()
    {
        this.onCloseSettingPopup();
    }
}
