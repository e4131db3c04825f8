/*
 * Drives the login screen. On init it chains social platform steps (Init, then CheckAuth, then
 * GetMyInfo), and each callback starts the next whatever its success flag. Only at the end of the
 * chain does it hide the loading popup, show one of four status widgets and start the opening
 * tween. A successful platform login reruns the chain from CheckAuth. Start checks stored accounts
 * and platforms through LoginManager, then logs in. A successful login destroys the panel; a
 * failed one clears user storage and returns to the splash scene.
 */
using UnityEngine;

public class PanelLogin : BasePanel {
    public UIWidget widLoginXX;
    public UIWidget widLoginGX;
    public UIWidget widLoginXF;
    public UIWidget widLoginGF;

    protected override void InitPanel() {
        autoStartTween = false;
        base.InitPanel();

        ProcSocial_Init();
    }

    private void ProcSocial_Init() {
        PopupControl.ToggleMiniLoadingPopup(true);

        SingletonMB<SocialPlatformManager>.instance.Init(ProcSocial_InitComplete);
    }

    private void ProcSocial_InitComplete(bool _success) {
        // The first-run flag is cleared whether or not init succeeded.
        UserStorage.User.isFirstRun = false;

        ProcSocial_Auth();
    }

    private void ProcSocial_Auth() {
        SingletonMB<SocialPlatformManager>.instance.CheckAuth(ProcSocial_AuthComplete);
    }

    private void ProcSocial_AuthComplete(bool _authorized) {
        ProcSocial_Info();
    }

    private void ProcSocial_Info() {
        SingletonMB<SocialPlatformManager>.instance.GetMyInfo(ProcSocial_InfoComplete);
    }

    private void ProcSocial_InfoComplete(bool _success) {
        ProcSocial_OnComplete();
    }

    private void ProcSocial_OnComplete() {
        PopupControl.ToggleMiniLoadingPopup(false);

        // Once the tween has completed, later passes skip this step; OnLogin_Platform refreshes
        // the status itself before rerunning the chain.
        if (!isTweenCompleted) {
            UpdateLoginStatus();

            StartTweenDelay(() => {});
        }
    }

    private void UpdateLoginStatus() {
        bool booFriendLogined = SocialPlatformManager.isFriendLoggedIn;
        bool booGameLogined = SocialPlatformManager.isGameLoggedIn;

        // The four conditions cover every combination of the two login flags, so exactly one
        // widget is active. For example, a game-only login activates widLoginGX.
        NGUITools.SetActive(widLoginXX.gameObject, !booGameLogined && !booFriendLogined);
        NGUITools.SetActive(widLoginGX.gameObject, booGameLogined && !booFriendLogined);
        NGUITools.SetActive(widLoginXF.gameObject, !booGameLogined && booFriendLogined);
        NGUITools.SetActive(widLoginGF.gameObject, booGameLogined && booFriendLogined);
    }

    public void OnClick_PlatformGame() {
        PopupControl.ToggleMiniLoadingPopup(true);

        SingletonMB<SocialPlatformManager>.instance.LogInGameSocial(OnLogin_Platform);
    }

    public void OnClick_PlatformFriend() {
        PopupControl.ToggleMiniLoadingPopup(true);

        SingletonMB<SocialPlatformManager>.instance.LogInFriendSocial(OnLogin_Platform);
    }

    private void OnLogin_Platform(bool _success) {
        PopupControl.ToggleMiniLoadingPopup(false);

        if (_success) {
            UpdateLoginStatus();

            ProcSocial_Auth();
        }
    }

    public void OnClick_Start() {
        ProcCheck();
    }

    private void ProcCheck() {
        LoginManager.CheckAccounts(ProcCheck_CompleteAccounts);
    }

    private void ProcCheck_CompleteAccounts(bool _success, DAccount _account) {
        // With no stored account the platform check is skipped, and Login receives null.
        if (_account == null) {
            ProcLogin(_account);
        } else {
            LoginManager.CheckPlatforms(_account, ProcCheck_CompletePlatforms);
        }
    }

    private void ProcCheck_CompletePlatforms(bool _success, DAccount _account) {
        ProcLogin(_account);
    }

    private void ProcLogin(DAccount _account) {
        LoginManager.Login(_account, ProcLogin_Complete);
    }

    private void ProcLogin_Complete(TYPE_LOGIN_STATUS _type, bool _success) {
        switch (_type) {
            case TYPE_LOGIN_STATUS.login:
                if (_success) {
                    AnalyticService.TrackLogin(DRequestDefaultParam.PF_TYPE, G.ME.uid);

                    DestroyWithTween("OnEndProc_Login_Complete");
                } else {
                    UserStorage.Clear();

                    SceneChanger.ChangeToSplash();
                }
                break;

            // For these statuses, success restarts the whole check-and-login sequence from
            // CheckAccounts; failure leaves the panel as it is.
            case TYPE_LOGIN_STATUS.banEnd:
            case TYPE_LOGIN_STATUS.unregistCancel:
            case TYPE_LOGIN_STATUS.sanctionEnd:
            case TYPE_LOGIN_STATUS.sleepCancel:
                if (_success) {
                    ProcCheck();
                }
                break;
        }
    }
}
