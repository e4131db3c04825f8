/*
 * Shows a share button whose click opens the game-share snapshot popup, passing it the place set
 * by Init and the serialized ShareImageControl. onBeforeSharePopupOpen runs before the popup
 * opens, and onCloseSharePopup runs when the popup closes. The public actions default to empty
 * delegates, so invoking them needs no null check.
 */
using System;
using UnityEngine;


public class ShareButton : MonoBehaviour {
    public Action onBeforeSharePopupOpen = () => { };
    public Action onCloseSharePopup = () => { };
    public Action onCloseSettingPopup = () => { };

    [SerializeField]
    private UIButton btnShare;
    [SerializeField]
    private UIButton btnShareOn;
    [SerializeField]
    private GameObject disabled;
    [SerializeField]
    private GameObject balloon;
    [SerializeField]
    private ShareImageControl shareImageControl;

    private string gamePlace = string.Empty;

    #region Public API
    public void Init(string _gamePlace) {
        this.gamePlace = _gamePlace;
    }
    #endregion
    #region Privates
    private void Awake() {
        // After these steps only btnShare is active; the alternate button, the disabled object and
        // the balloon stay hidden.
        btnShare.gameObject.SetActive(false);
        this.disabled.SetActive(false);
        btnShareOn.gameObject.SetActive(false);
        balloon.gameObject.SetActive(false);
        btnShare.gameObject.SetActive(true);

        EventDelegate.Set(btnShare.onClick, OnClick_Share);
    }

    private void OnClick_Share() {
        onBeforeSharePopupOpen.Invoke();

        var panel = PopupControl.OpenPopup(TYPE_POPUP.gameShare, this.gameObject) as PanelSnapShotView;
        panel.Init(gamePlace, shareImageControl);
        // The popup's close callback is replaced on every click, so only this button's
        // onCloseSharePopup fires.
        panel.OnClosePanel = () => {
            onCloseSharePopup.Invoke();
        };
    }

    private void OnClick_ShareOn() {
    }

    private void OnClosePanel_Setting() {
    }
    #endregion
}
