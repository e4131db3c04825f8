/*
 * Sets up the game settings panel and keeps push choices in step with the server. Init subscribes
 * to the quality-bar event, initializes the music, sound and quality bars, and loads the toggles
 * from UserStorage.Setting. Quality changes are buffered in gameQuality and written out only when
 * the panel is destroyed. Each push tap flips the stored flag, shows a loading indicator and sends
 * a USER_ALARM request. On success in the G.IsKorea() case an agreement popup opens for the chosen
 * push type; otherwise the indicator just closes.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameSetting : MonoBehaviour {
    [SerializeField]
    private BgmBar bgmBar;
    [SerializeField]
    private SfxBar sfxBar;
    [SerializeField]
    private QualityBar gameQualityBar;
    [SerializeField]
    private UIToggle togglePush;
    [SerializeField]
    private UIButton btnPush;
    [SerializeField]
    private UIToggle togglePushNight;
    [SerializeField]
    private UIButton btnPushNight;
    [SerializeField]
    private UIToggle toggleFps;
    [SerializeField]
    private UIButton btnFps;

    /// <summary>
    /// Starts at the stored quality, is set by OnChangeGameQualityBar and read only in OnDestroy.
    /// </summary>
    private float gameQuality;

    #region Public API
    public void Init() {
        AddListeners();

        InitBgm();
        InitSfx();
        InitGameQuality();
        InitPush();
        InitPushNight();
        InitFPS();
    }

    private void OnDestroy() {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
        }
        // The value is written only when MathUtil.IsSame reports a difference, and G.gameQuality
        // is updated together with the stored setting.
        if (!MathUtil.IsSame(UserStorage.Setting.gameQuality, gameQuality)) {
            UserStorage.Setting.gameQuality = gameQuality;
            G.gameQuality = gameQuality;
        }
    }
    #endregion
    #region Privates
    private void AddListeners() {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
    }

    private void InitBgm() {
        bgmBar.Init();
    }

    private void InitSfx() {
        sfxBar.Init();
    }

    private void InitGameQuality() {
        gameQuality = UserStorage.Setting.gameQuality;
        gameQualityBar.Init();
    }

    private void InitPush() {
        EventDelegate.Set(btnPush.onClick, OnClick_Push);
        togglePush.value = UserStorage.Setting.push;
    }

    private void InitPushNight() {
        // Outside G.IsKorea() the whole row, the toggle's parent, is hidden. In that case the
        // button gets no handler and the toggle is not read.
        var go = togglePushNight.transform.parent.gameObject;
        if (!G.IsKorea()) {
            NGUITools.SetActive(go, false);
            return;
        }

        NGUITools.SetActive(go, true);
        EventDelegate.Set(btnPushNight.onClick, OnClick_PushNight);
        togglePushNight.value = UserStorage.Setting.pushNight;
    }

    private void InitFPS() {
        var go = toggleFps.transform.parent.gameObject;
        // The FPS row is always hidden here, yet its click handler and toggle value are still set.
        NGUITools.SetActive(go, false);
        EventDelegate.Set(btnFps.onClick, OnClick_Fps);
        toggleFps.value = UserStorage.Setting.fps;
    }

    private void OnComplete_RequestStoragePermission(bool _success) {
        if (!_success) {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.normalConfirm, this.gameObject) as PanelNormalConfirm;
            var title = Localization2.Get("@UI_0051");
            var msg = Localization2.Get("@AD_0229");
            panel.Init(title, msg);
        }
    }

    private void OnClick_Push() {
        // The flag is flipped before the request is sent, so the toggle changes before the server
        // answers.
        UserStorage.Setting.push = !UserStorage.Setting.push;
        togglePush.value = UserStorage.Setting.push;

        // In the G.IsKorea() case, turning main push off also clears night push. For example, push
        // going from true to false sets pushNight to false and sends PushDeny.
        if (G.IsKorea() && !UserStorage.Setting.push) {
            UserStorage.Setting.pushNight = false;
            togglePushNight.value = UserStorage.Setting.pushNight;
        }

        if (UserStorage.Setting.push) {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.Push);
        }
        else {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushDeny);
        }
    }

    private void OnClick_PushNight() {
        UserStorage.Setting.pushNight = !UserStorage.Setting.pushNight;
        togglePushNight.value = UserStorage.Setting.pushNight;

        if (UserStorage.Setting.pushNight) {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushNight);
        }
        else {
            ProcChangePush("push", UserStorage.Setting.pushStatus, PushType.PushNightDeny);
        }
    }

    private void OnClick_Fps() {
        UserStorage.Setting.fps = !UserStorage.Setting.fps;
        toggleFps.value = UserStorage.Setting.fps;
    }

    private void ProcChangePush(string _key, int _status, PushType _pushType) {
        // The indicator opened here is closed by ProcChangePush_Error, ProcChangePush_Complete or
        // OnCompletePushKorea.
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        // Every caller passes "push" and UserStorage.Setting.pushStatus, so each request sent is
        // identical. _pushType only chooses which completion callback runs.
        param.Add(_key, _status);
        if (G.IsKorea()) {
            switch (_pushType) {
                case PushType.Push:
                    RequestUtil.Api("USER_ALARM", param.ToForm(), OnCompleteChangePushKorea, ProcChangePush_Error);
                    break;
                case PushType.PushDeny:
                    RequestUtil.Api("USER_ALARM", param.ToForm(), OnCompleteChangePushDenyKorea, ProcChangePush_Error);
                    break;
                case PushType.PushNight:
                    RequestUtil.Api("USER_ALARM", param.ToForm(), OnCompleteChangePushNightKorea, ProcChangePush_Error);
                    break;
                case PushType.PushNightDeny:
                    RequestUtil.Api("USER_ALARM", param.ToForm(), OnCompleteChangePushNightDenyKorea, ProcChangePush_Error);
                    break;
            }
        }
        else {
            RequestUtil.Api("USER_ALARM", param.ToForm(), ProcChangePush_Complete, ProcChangePush_Error);
        }
    }

    /// <summary>
    /// Only closes the indicator; the flag already flipped in UserStorage and its toggle stay as
    /// they are.
    /// </summary>
    private void ProcChangePush_Error(TYPE_ERROR_MSG _type) {
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void ProcChangePush_Complete(Dictionary<string, object> _json) {
        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void OnCompleteChangePushKorea(Dictionary<string, object> _json) {
        OnCompletePushKorea(PushType.Push);
    }

    private void OnCompleteChangePushDenyKorea(Dictionary<string, object> _json) {
        OnCompletePushKorea(PushType.PushDeny);
    }

    private void OnCompleteChangePushNightKorea(Dictionary<string, object> _json) {
        OnCompletePushKorea(PushType.PushNight);
    }

    private void OnCompleteChangePushNightDenyKorea(Dictionary<string, object> _json) {
        OnCompletePushKorea(PushType.PushNightDeny);
    }

    /// <summary>
    /// The four Korea completion wrappers discard the response and pass their fixed type here. For
    /// example, OnCompleteChangePushNightKorea opens the agreement popup with PushNight.
    /// </summary>
    private void OnCompletePushKorea(PushType _type) {
        PopupControl.ToggleMiniLoadingPopup(false);
        var panel = PopupControl.OpenPopup(TYPE_POPUP.agreementPush, this.gameObject) as PanelAgreementPush;
        panel.Init(_type);
    }
    #endregion
    #region Event
    private void OnChangeGameQualityBar(EUIEvent _e) {
        gameQuality = _e.quality;
    }
    #endregion
}
