/*
 * Timed sanction notice that works like the ban panel: after the opening tween it counts down each
 * frame and reports through the callback passed to Init. Closing reports false. When the time runs
 * out it reports true and destroys itself at once, without a follow-up popup.
 */
using System;
using UnityEngine;

public class PanelLoginSanctionP : BasePanel {
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UILabel lblDay;
    [SerializeField]
    private UILabel lblTime;
    [SerializeField]
    private UIButton btnFaq;

    private DAccount account;
    private Action<bool> onConfirm;

    private bool isReady = true;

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

    void Update() {
        if (!isTweenCompleted) {
            return;
        }

        if (!isReady) {
            return;
        }

        // Seconds left are expire minus the realtime elapsed since updated, clamped at 0; an
        // expire of 0 counts as already expired.
        int remainTime = account.expire == 0 ? 0 : Mathf.Max(0, Mathf.RoundToInt(account.expire - (Time.realtimeSinceStartup - account.updated)));
        if (remainTime <= 0) {
            // isReady keeps onConfirm from firing again on later frames.
            isReady = false;

            onConfirm(true);

            DestroyWithoutTween();

            return;
        }

        int nDay, nHour, nMin, nSec;
        // For example, 3700 s gives 0 days, then nHour 1, nMin 1 and nSec 40, shown as 01:01:40.
        nDay = Mathf.FloorToInt(remainTime / (60.0f * 60.0f * 24.0f));
        remainTime -= (nDay * (60 * 60 * 24));

        nHour = Mathf.FloorToInt(remainTime / (60.0f * 60.0f));
        nMin = Mathf.FloorToInt((remainTime / (60.0f)) % 60);
        nSec = Mathf.FloorToInt(remainTime % 60);

        lblDay.text = nDay.ToString();
        lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", nHour, nMin, nSec);
    }

    private void OnClick_Close() {
        Close();
    }

    private void OnClick_Faq() {
        Application.OpenURL(UDWManager.GetFaqUrl(account.uid.ToString(), string.Empty));
    }
}
