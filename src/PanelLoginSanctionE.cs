/*
 * Sanction notice with no countdown. Init stores the account and the result callback and starts
 * the opening tween. Close reports false through that callback before the tweened destroy, and the
 * FAQ button opens a help page built from the account uid.
 */
using System;
using UnityEngine;

public class PanelLoginSanctionE : BasePanel {
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnFaq;

    private DAccount account;
    private Action<bool> onConfirm;

    public override void Close() {
        onConfirm(false);

        DestroyWithTween();
    }

    protected override void InitPanel() {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnFaq.onClick, OnClick_Faq);

        base.InitPanel();
    }

    public void Init(DAccount _account, Action<bool> _onConfirm) {
        account = _account;
        onConfirm = _onConfirm;

        StartTweenDelay(() => {});
    }

    private void OnClick_Close() {
        Close();
    }

    private void OnClick_Faq() {
        Application.OpenURL(UDWManager.GetFaqUrl(account.uid.ToString(), string.Empty));
    }
}
