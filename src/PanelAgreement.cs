/*
 * Shows the terms and privacy texts, read from streaming assets in the locale that G.IsKorea()
 * picks, and lets the user go on once both toggles are on. InitPanel turns off the automatic
 * tween, reads both files at once, then starts the tween. Each completion handler defers its label
 * update through DoAfterTweenCompleted, so the texts appear only after the opening tween ends.
 * Each handler then sets its received flag and calls CheckReceivingAllText, which hides the
 * loading popup shown in RequestInfo once both flags are set.
 */
using UnityEngine;

public class PanelAgreement : BasePanel {
    [SerializeField]
    private UIToggle btnAgreement;
    [SerializeField]
    private UIToggle btnPrivacy;
    [SerializeField]
    private UILabel txt1;
    [SerializeField]
    private UIScrollBar bar1;
    [SerializeField]
    private UILabel txt2;
    [SerializeField]
    private UIScrollBar bar2;
    [SerializeField]
    private UIScrollView view1;
    [SerializeField]
    private UIScrollView view2;

    /// <summary>
    /// Character cap for the shown texts. The privacy text is always cut to it; the terms text is
    /// cut only outside Korea.
    /// </summary>
    [SerializeField]
    private int maxLength = 17000;

    private bool agreementReceive;
    private bool privacyReceive;

    protected override void InitPanel() {
        autoStartTween = false;

        RequestInfo();
        base.InitPanel();

        // The tween is started by hand after both texts are queued, so the deferred label updates
        // run when it finishes.
        StartTweenDelay(() => {});
    }

    private void RequestInfo() {
        PopupControl.ToggleMiniLoadingPopup(true);

        RequestAgreement_Complete(StreamingAssetUtil.ReadText(string.Format("qualetro_tos_{0}.txt", G.IsKorea() ? "kr" : "en")));
        RequestPrivacy_Complete(StreamingAssetUtil.ReadText(string.Format("qualetro_privacy_{0}.txt", G.IsKorea() ? "kr" : "en")));
    }

    private void RequestAgreement_Error(TYPE_ERROR_MSG _type) {
        RequestAgreement_Complete(string.Empty);
    }

    private void RequestAgreement_Complete(string _response) {
        DoAfterTweenCompleted(() => {
            if (G.IsKorea()) {
                txt1.text = _response;
            } else {
                // Length is min(text length, maxLength). With the default 17000, a 20000-character
                // text keeps its first 17000 characters and gets the localized suffix below, while
                // a 500-character text is shown whole.
                txt1.text = (_response.Substring(0, _response.Length < maxLength ? _response.Length : maxLength));

                if (_response.Length > maxLength) {
                    txt1.text += " ... ( " + Localization.Get("@RS_0013") + " )";
                }
            }

            // Scrollbars are refreshed after the text changes, and the bar is reset to its start.
            view1.UpdateScrollbars(true);
            bar1.value = 0f;

            agreementReceive = true;

            CheckReceivingAllText();
        });
    }

    private void RequestPrivacy_Error(TYPE_ERROR_MSG _type) {
        RequestPrivacy_Complete(string.Empty);
    }

    private void RequestPrivacy_Complete(string _response) {
        DoAfterTweenCompleted(() => {
            txt2.text = (_response.Substring(0, _response.Length < maxLength ? _response.Length : maxLength));

            if (_response.Length > maxLength) {
                txt2.text += " ... ( " + Localization.Get("@RS_0013") + " )";
            }

            view2.UpdateScrollbars(true);
            bar2.value = 0f;

            privacyReceive = true;

            CheckReceivingAllText();
        });
    }

    private void CheckReceivingAllText() {
        if (agreementReceive && privacyReceive) {
            PopupControl.ToggleMiniLoadingPopup(false);
        }
    }

    public void OnClick_Agreement() {
        // Both toggles must be on, or the click does nothing.
        if (!btnAgreement.value || !btnPrivacy.value) {
            return;
        }

        // The panel is removed before branching. Korean users get the push popup, whose Close
        // dispatches the same CompleteAgreement event that other users get here directly.
        DestroyWithoutTween();

        if (G.IsKorea()) {
            PanelAgreementPush wPopup = PopupControl.OpenPopup(TYPE_POPUP.agreementOk, gameObject) as PanelAgreementPush;

            wPopup.Init(PushType.Push);
        } else {
            G.DispatchEvent(EventCreator.CompleteAgreement());
        }
    }

    public void OnClick_Tos() {
        (PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject) as PanelWebViewBase).Init(UDWManager.tosUrl, false);
    }

    public void OnClick_Privacy() {
        (PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject) as PanelWebViewBase).Init(UDWManager.privacyUrl, false);
    }
}
