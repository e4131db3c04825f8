/*
 * Drives the account settings panel. Init attaches achievement and rank button components and
 * routes every login and logout button to one of two toggle handlers. It also shows the deletion
 * row when G.IsKorea() is true, then shows login or logout controls from SocialPlatformManager's
 * flags. The visible controls reflect login state as of Init, because no click handler here calls
 * the update methods again.
 */
using UnityEngine;


public class AccountSetting : MonoBehaviour {
    [SerializeField]
    private UIButton btnGpgLogin;
    [SerializeField]
    private UIButton btnGpgLogout;
    [SerializeField]
    private UIButton btnGameCenterLogin;
    [SerializeField]
    private UIButton btnGameCenterLogout;
    [SerializeField]
    private UIButton btnFacebookLogin;
    [SerializeField]
    private UIButton btnFacebookLogout;
    [SerializeField]
    private UIButton btnDeletingAccount;
    [SerializeField]
    private UIGrid grid;

    #region Public API
    public void Init() {
        gameObject.AddComponent<AccountAchieveButton>().Init(OnClick_Achievement);
        gameObject.AddComponent<AccountRankButton>().Init(OnClick_Leaderboard);

        EventDelegate.Set(btnGameCenterLogin.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnGameCenterLogout.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnGpgLogin.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnGpgLogout.onClick, OnClick_GameSocial);
        EventDelegate.Set(btnFacebookLogin.onClick, OnClick_FriendSocial);
        EventDelegate.Set(btnFacebookLogout.onClick, OnClick_FriendSocial);
        EventDelegate.Set(btnDeletingAccount.onClick, OnClick_DeletingAccount);

        // With the deletion row shown, the cell height drops from 150 to 126.3, so rows sit closer
        // together.
        if (G.IsKorea()) {
            NGUITools.SetActive(btnDeletingAccount.gameObject, true);
            grid.cellHeight = 126.3f;
        }
        else {
            NGUITools.SetActive(btnDeletingAccount.gameObject, false);
            grid.cellHeight = 150.0f;
        }

        UpdateGameSocial();
        UpdateFriendSocial();
    }
    #endregion
    #region Privates
    private void UpdateGameSocial() {
        // FindChild returns null on a miss, and the calls that follow would then throw. So
        // "Grid/GameSocial" must exist, and it must hold a child named "Login_Gpg" or
        // "Logout_Gpg".
        Transform target = this.transform.FindChild("Grid/GameSocial");
        // Every child is hidden first, so exactly one entry ends active and all other children
        // stay hidden.
        for (int i = 0; i < target.childCount; ++i) {
            target.GetChild(i).gameObject.SetActive(false);
        }

        // Logged in gives "Logout_Gpg"; logged out gives "Login_Gpg".
        string name = SocialPlatformManager.isGameLoggedIn ? "Logout" : "Login";
        name = string.Format("{0}_Gpg", name);
        target.FindChild(name).gameObject.SetActive(true);
    }

    private void UpdateFriendSocial() {
        // The buttons' parent rows are toggled, not the buttons, and exactly one of the two rows
        // is left active.
        GameObject login = btnFacebookLogin.transform.parent.gameObject;
        login.SetActive(!SocialPlatformManager.isFriendLoggedIn);

        GameObject logout = btnFacebookLogout.transform.parent.gameObject;
        logout.SetActive(SocialPlatformManager.isFriendLoggedIn);
    }

    private void OnClick_Achievement() {
        // A click while logged out starts a game-service login instead, and achievements are not
        // opened after it completes.
        if (SocialPlatformManager.isGameLoggedIn) {
            SingletonMB<SocialPlatformManager>.instance.ShowAchievements(_result => {
            });
        }
        else {
            OnClick_GameSocial();
        }
    }

    private void OnClick_Leaderboard() {
        if (SocialPlatformManager.isGameLoggedIn) {
            SingletonMB<SocialPlatformManager>.instance.ShowLeaderboard(_result => {
            });
        }
        else {
            OnClick_GameSocial();
        }
    }

    /// <summary>
    /// Login and logout buttons share this handler, so the current flag decides the action, not
    /// which button was pressed. For example, a logged-in player tapping either button starts
    /// LogOutGameSocial.
    /// </summary>
    private void OnClick_GameSocial() {
        if (SocialPlatformManager.isGameLoggedIn) {
            // The logout path opens the confirmation popup through InitWithLogout, and the login
            // path through Init.
            SingletonMB<SocialLoginManager>.instance.LogOutGameSocial(() => {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.InitWithLogout(PanelSocialLoginConfirm.SocialType.Game, true);
            });
        }
        else {
            SingletonMB<SocialLoginManager>.instance.LogInGameSocial(() => {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.Init(PanelSocialLoginConfirm.SocialType.Game, true);
            });
        }
    }

    private void OnClick_FriendSocial()
    {
        // Follows the same pattern as OnClick_GameSocial, with the Friend type.
        if (SocialPlatformManager.isFriendLoggedIn) {
            SingletonMB<SocialLoginManager>.instance.LogOutFriendSocial(() => {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.InitWithLogout(PanelSocialLoginConfirm.SocialType.Friend, true);
            });
        }
        else {
            SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(() => {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
            });
        }
    }

    private void OnClick_DeletingAccount()
    {
        PopupControl.OpenPopup(TYPE_POPUP.unregist, this.gameObject);
    }
    #endregion
}
