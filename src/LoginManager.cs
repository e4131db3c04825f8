/*
 * Runs the account flow as four callback chains: checking which server accounts exist for the
 * device's platforms, logging out social platforms that do not match the chosen account, logging
 * in through the server and store, and unregistering. Each public static entry stores its
 * completion callback in a field on the singleton, then steps through server requests,
 * social-platform calls and popups, each step passing the next method as its callback. Every chain
 * ends by copying its callback, clearing the field and invoking the copy, so a stored callback
 * runs at most once. The static isLoggedIn flag is set by a finished login and cleared by a failed
 * login, a completed unregister or ClearLoginStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoginManager : SingletonMB<LoginManager> {
    public static bool isLoggedIn { get; protected set; }

    private DAccount account;

    /// <summary>
    /// One pending callback per flow; starting the same flow again before it finishes replaces the
    /// earlier callback.
    /// </summary>
    private System.Action<bool, DAccount>           onCompleteCheckAccounts;
    private System.Action<bool, DAccount>           onCompleteCheckPlatforms;
    private System.Action<TYPE_LOGIN_STATUS, bool>  onCompleteLogin;
    private System.Action<bool>                     onCompleteLogout;

    
    public static void ClearLoginStatus() {
        isLoggedIn = false;
    }


    ////////////////////////////////////////////////////////////////
    // check accounts
    ////////////////////////////////////////////////////////////////
    public static void CheckAccounts(System.Action<bool, DAccount> _complete) {
        LoginManager.instance.ProcCheckAccounts(_complete);
    }

    /// <summary>
    /// Sends the platform list as ps to the CHECK endpoint; the loading popup stays up until a
    /// result or error arrives.
    /// </summary>
    void ProcCheckAccounts(System.Action<bool, DAccount> _complete) {
        this.onCompleteCheckAccounts = _complete;

        PopupControl.ToggleMiniLoadingPopup(true);

        var _request = new DRequestParam();
        _request.Add("ps", DRequestDefaultParam.PLATFORMS);

        RequestUtil.Api("CHECK", _request.ToForm(), ProcCheckAccounts_Complete, ProcCheckAccounts_Error);
    }

    void ProcCheckAccounts_Error(TYPE_ERROR_MSG _type) {
        Debug.LogError(string.Format("[LoginManager] {0}:: {1}", "ProcCheckAccounts_Error", _type));

        PopupControl.ToggleMiniLoadingPopup(false);

        // Copying and clearing before invoking lets the callback start a new check without it
        // being wiped, and keeps a late second completion from calling it again.
        var _complete = this.onCompleteCheckAccounts;
        this.onCompleteCheckAccounts = null;

        if (_complete != null) _complete(false, null);
    }

    void ProcCheckAccounts_Complete(Dictionary<string, System.Object> _json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        var accounts = DAccount.Parse(_json["accounts"] as List<System.Object>);
        // Zero accounts completes with success and a null account, one account is taken without
        // asking, and two or more open the selection popup with the list.
        if (accounts.Count == 0) {
            ProcCheckAccounts_End(null);
            return;
        }

        if (accounts.Count == 1) {
            ProcCheckAccounts_End(accounts[0]);
            return;
        }
        
        // Preselects the account whose uid, turned into a string, equals the stored user id; for
        // uid 42 it matches a stored id of "42".
        var linkedAccount = accounts.Find((DAccount a) => {
            return a.uid.ToString() == UserStorage.User.userId;
        });
        // A matching account that is not connected is not preselected.
        if (linkedAccount != null && linkedAccount.isConnected == false) linkedAccount = null;

        if (linkedAccount != null) Debug.Log("CUR=" + linkedAccount.ToString());
        if (accounts.Count > 0) Debug.Log(string.Format("[CUBIE::LoginManager] ++ {0}:: {1} / account[0]={2}", "ProcCheckAccounts_Complete", "선택", accounts[0]));
        if (accounts.Count > 1) Debug.Log(string.Format("[CUBIE::LoginManager] ++ {0}:: {1} / account[1]={2}", "ProcCheckAccounts_Complete", "선택", accounts[1]));
        if (accounts.Count > 2) Debug.Log(string.Format("[CUBIE::LoginManager] ++ {0}:: {1} / account[2]={2}", "ProcCheckAccounts_Complete", "선택", accounts[2]));

        (PopupControl.OpenPopup(TYPE_POPUP.selectAccount, this.gameObject) as PanelSelectAccount).Init(linkedAccount, accounts, ProcCheckAccounts_End);
    }
    
    /// <summary>
    /// Called directly for zero or one account and by the selection popup with the chosen one;
    /// reports success even when _account is null.
    /// </summary>
    void ProcCheckAccounts_End(DAccount _account) {
        var _complete = this.onCompleteCheckAccounts;
        this.onCompleteCheckAccounts = null;

        if (_complete != null) _complete(true, _account);
    }




    ////////////////////////////////////////////////////////////////
    // check social platforms
    ////////////////////////////////////////////////////////////////
    public static void CheckPlatforms(DAccount _account, System.Action<bool, DAccount> _complete) {
        LoginManager.instance.ProcCheckPlatforms(_account, _complete);
    }
    void ProcCheckPlatforms(DAccount _account, System.Action<bool, DAccount> _complete) {
        this.account = _account;      // null 가능
        this.onCompleteCheckPlatforms = _complete;

        PopupControl.ToggleMiniLoadingPopup(true);

        // A null account skips the platform checks and completes at once with null.
        if (account == null) {
            ProcCheckPlatforms_End();
        }
        else {
            ProcCheckPlatforms_Next(true);
        }
    }

    /// <summary>
    /// Logs out at most one mismatched platform per pass, checking friend, then game, then guest,
    /// and passes itself as the logout callback, so it re-checks after each logout and ends once no
    /// logged-in platform is mismatched. The logout result flag is ignored. For example, friend and
    /// guest logins belonging to other ids take three passes: friend logout, guest logout, then
    /// End.
    /// </summary>
    void ProcCheckPlatforms_Next(bool _success) {
        PopupControl.ToggleMiniLoadingPopup(true);

        if (SocialPlatformManager.IsLoggedIn(TYPE_SOCIAL.friend) && this.IsCorrectAccount(TYPE_SOCIAL.friend) == false) {
            SocialPlatformManager.instance.LogOutFriendSocial(ProcCheckPlatforms_Next);
        }
        else if (SocialPlatformManager.IsLoggedIn(TYPE_SOCIAL.game) && this.IsCorrectAccount(TYPE_SOCIAL.game) == false) {
            SocialPlatformManager.instance.LogOutGameSocial(ProcCheckPlatforms_Next);
        }
        else if (SocialPlatformManager.IsLoggedIn(TYPE_SOCIAL.guest) && this.IsCorrectAccount(TYPE_SOCIAL.guest) == false) {
            SocialPlatformManager.instance.LogOutGuest(ProcCheckPlatforms_Next);
        }
        else {
            ProcCheckPlatforms_End();
        }
    }

    /// <summary>
    /// A platform counts as correct only when the account has an entry for it and that entry's pid
    /// equals the current platform id. Needs this.account to be non-null, which ProcCheckPlatforms
    /// ensures before the first pass.
    /// </summary>
    bool IsCorrectAccount(TYPE_SOCIAL _type) {
        if (this.account.platforms.Has(_type) == false) {
            return false;
        }

        return this.account.platforms[_type].pid == SocialPlatformManager.GetPlatformID(_type);
    }

    /// <summary>
    /// Reports success with the stored account, which may be null.
    /// </summary>
    void ProcCheckPlatforms_End() {
        PopupControl.ToggleMiniLoadingPopup(false);

        var _complete = this.onCompleteCheckPlatforms;
        this.onCompleteCheckPlatforms = null;
        
        if (_complete != null) _complete(true, this.account);
    }






    ////////////////////////////////////////////////////////////////
    // login
    ////////////////////////////////////////////////////////////////
    public static void Login(DAccount _account, System.Action<TYPE_LOGIN_STATUS, bool> _complete) {
        LoginManager.instance.ProcLogin(_account, _complete);
    }

    /// <summary>
    /// Accounts that are missing, new or in status N go on to fetch friends and then the INIT
    /// request; statuses B, U, S, P and E each open their own popup, whose callback ends the flow
    /// with a matching TYPE_LOGIN_STATUS instead of logging in.
    /// </summary>
    void ProcLogin(DAccount _account, System.Action<TYPE_LOGIN_STATUS, bool> _complete) {
        this.account = _account;
        this.onCompleteLogin = _complete;

        if (account == null || account.isNew == true || account.status == "N") {
            PopupControl.ToggleMiniLoadingPopup(true);
            SocialPlatformManager.instance.GetFriends(ProcLogin_Friends);
        }
        else if (account.status == "B") {
            (PopupControl.OpenPopup(TYPE_POPUP.loginBan, this.gameObject) as PanelLoginBan).Init(account, ProcLogin_Ban);
        }
        else if (account.status == "U") {
            (PopupControl.OpenPopup(TYPE_POPUP.loginUnregist, this.gameObject) as PanelLoginUnregist).Init(account, ProcLogin_UnregistCancel);
        }
        else if (account.status == "S") {
            (PopupControl.OpenPopup(TYPE_POPUP.loginSleep, this.gameObject) as PanelLoginSleep).Init(account, ProcLogin_SleepCancel);
        }
        else if (account.status == "P") {
            (PopupControl.OpenPopup(TYPE_POPUP.loginSanctionP, this.gameObject) as PanelLoginSanctionP).Init(account, ProcLogin_Sanction);
        }
        else if (account.status == "E") {
            (PopupControl.OpenPopup(TYPE_POPUP.loginSanctionE, this.gameObject) as PanelLoginSanctionE).Init(account, ProcLogin_Sanction);
        }
    }

    /// <summary>
    /// The four popup handlers differ only in the status they report; none of them changes
    /// isLoggedIn.
    /// </summary>
    private void ProcLogin_Ban(bool _success) {
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;
        
        if (_complete != null) _complete(TYPE_LOGIN_STATUS.banEnd, _success);
    }
    private void ProcLogin_UnregistCancel(bool _success) {
        
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;
        
        if (_complete != null) _complete(TYPE_LOGIN_STATUS.unregistCancel, _success);
    }
    private void ProcLogin_Sanction(bool _success) {
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;
        
        if (_complete != null) _complete(TYPE_LOGIN_STATUS.sanctionEnd, _success);
    }
    private void ProcLogin_SleepCancel(bool _success) {
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;
        
        if (_complete != null) _complete(TYPE_LOGIN_STATUS.sleepCancel, _success);
    }
        

    /// <summary>
    /// The friend fetch result is not checked; the INIT request is sent either way.
    /// </summary>
    void ProcLogin_Friends(bool _success) {
        // Cleared before INIT; ProcLogin_Complete reads G.ME.uid and G.ME.name, so G.ME must be
        // set again by the time that callback runs.
        G.ME = null;

        // -1 marks a login without an existing account; only then is the stored car preference
        // sent, with "1" when none is saved.
        var _aid = account == null ? -1 : account.uid;
        var _request = new DRequestParam();
        _request.Add("ps", DRequestDefaultParam.PLATFORMS);
        _request.Add("aid", _aid);
        _request.Add("name", UserStorage.User.name);
        // The face URL is escaped before it goes into the form.
        _request.Add("face", WWW.EscapeURL(UserStorage.User.faceUrl));
        _request.Add("sms", UserStorage.Setting.smsStatus);
        _request.Add("push", UserStorage.Setting.pushStatus);
        _request.Add("public", UserStorage.Setting.publicStatus);
        if (_aid == -1) {
            _request.Add("car", PlayerPrefs.GetString("_TUT_CAR_", "1"));
        }
        // Sends the ids of the friends already held in G.FRIENDS.
        _request.Add("friend", G.FRIENDS.GetFriendIdList());

        RequestUtil.Api("INIT", _request.ToForm(), ProcLogin_Complete, ProcLogin_Error);
    }
    /// <summary>
    /// A failed INIT hides the loading popup, clears isLoggedIn and reports the login status with
    /// false.
    /// </summary>
    void ProcLogin_Error(TYPE_ERROR_MSG _type) {
        Debug.LogError(string.Format("[LoginManager] {0}:: {1}", "ProcLogin_Error", _type));

        PopupControl.ToggleMiniLoadingPopup(false);

        isLoggedIn = false;
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;

        if (_complete != null) _complete(TYPE_LOGIN_STATUS.login, false);
    }

    /// <summary>
    /// The friends list is optional and each entry is added to G.FRIENDS; the products list is read
    /// without a check, and the store is initialized with those ids before the profile step.
    /// </summary>
    void ProcLogin_Complete(Dictionary<string, System.Object> _json) {
        if (_json.Has("friends")) {
            var _friends = _json["friends"] as List<System.Object>;
            foreach (var _friend in _friends) {
                G.FRIENDS.AddByServer(_friend as Dictionary<string, System.Object>);
            }
        }

        // Crash reporting and analytics are tagged with the user's uid.
        Fabric.Crashlytics.Crashlytics.SetUserIdentifier(G.ME.uid.ToString());
        Fabric.Crashlytics.Crashlytics.SetUserName(G.ME.name);

        AnalyticService.SetUserId(G.ME.uid.ToString());
        
        StoreManager.Init((_json["products"] as List<System.Object>).ToStringArray(), ProcLogin_OnInitStore);
    }

    /// <summary>
    /// The store setup result is ignored; login continues either way.
    /// </summary>
    void ProcLogin_OnInitStore(bool _success) {
        ProcLogin_LoadProfile();
    }

    /// <summary>
    /// Downloads the profile image only when both the cache path and remote URL are set and no file
    /// exists at the cache path yet; otherwise login ends at once.
    /// </summary>
    void ProcLogin_LoadProfile() {
        var _enable = (string.IsNullOrEmpty(G.ME.faceCachePath) == false) && (string.IsNullOrEmpty(G.ME.faceRemoteUrl) == false);
        if (!_enable) {
            ProcLogin_End();
            return;
        }

        var _exist = System.IO.File.Exists(G.ME.faceCachePath);
        if (_exist) {
            ProcLogin_End();
            return;
        }

        RequestUtil.Byte(G.ME.faceRemoteUrl, ProcLogin_LoadProfile_Complete, ProcLogin_LoadProfile_Error, false);
    }

    /// <summary>
    /// A failed image download still ends the login successfully.
    /// </summary>
    void ProcLogin_LoadProfile_Error(TYPE_ERROR_MSG _type) {
        Debug.LogError(string.Format("[LoginManager] {0}:: {1}", "ProcLogin_LoadProfile_Error", _type));
        
        ProcLogin_End();
    }

    /// <summary>
    /// A write failure is recorded in Crashlytics and shown as a game notification, and the login
    /// still completes successfully.
    /// </summary>
    void ProcLogin_LoadProfile_Complete(byte[] _response) {
        try {
            System.IO.File.WriteAllBytes(G.ME.faceCachePath, _response);
        }
        catch (System.Exception e) {
            var _exceptionName = e.GetType().Name;
            Fabric.Crashlytics.Crashlytics.RecordCustomException(_exceptionName, e.Message, e.StackTrace);

            PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5.0f);
        }

        ProcLogin_End();
    }

    /// <summary>
    /// The only place isLoggedIn becomes true; every non-error path of the login flow ends here.
    /// </summary>
    void ProcLogin_End() {
        PopupControl.ToggleMiniLoadingPopup(false);

        isLoggedIn = true;
        var _complete = this.onCompleteLogin;
        this.onCompleteLogin = null;

        if (_complete != null) _complete(TYPE_LOGIN_STATUS.login, true);
    }


        


    ////////////////////////////////////////////////////////////////
    // logout
    ////////////////////////////////////////////////////////////////
    public static void Logout(System.Action<bool> _complete) {
        LoginManager.instance.ProcLogout(_complete);
    }

    /// <summary>
    /// Unregisters from the social platform first, then calls USER_UNREG.
    /// </summary>
    void ProcLogout(System.Action<bool> _complete) {
        this.onCompleteLogout = _complete;
        
        PopupControl.ToggleMiniLoadingPopup(true);
        SocialPlatformManager.instance.Unregister(ProcLogout_SocialLogout);
    }

    void ProcLogout_SocialLogout(bool _success) {
        // The social unregister result is not checked.
        RequestUtil.Api("USER_UNREG", ProcLogout_Complete, ProcLogout_Error);
    }
    

    /// <summary>
    /// An error still clears local user storage but leaves G.ME and isLoggedIn as they were, and
    /// reports false.
    /// </summary>
    void ProcLogout_Error(TYPE_ERROR_MSG _type) {
        Debug.LogError(string.Format("[LoginManager] {0}:: {1}", "ProcLogout_Error", _type));
        
        PopupControl.ToggleMiniLoadingPopup(false);

        UserStorage.Clear();

        var _complete = this.onCompleteLogout;
        this.onCompleteLogout = null;

        if (_complete != null) _complete(false);
    }

    /// <summary>
    /// On success the callback is held until the unregister-done popup closes.
    /// </summary>
    void ProcLogout_Complete(Dictionary<string, System.Object> _json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        UserStorage.Clear();
        
        G.ME = null;

        isLoggedIn = false;
        PopupControl.OpenPopup(TYPE_POPUP.unregistDone, this.gameObject).OnClosePanel = ProcLogout_Done;
    }

    void ProcLogout_Done() {
        var _complete = this.onCompleteLogout;
        this.onCompleteLogout = null;
        if (_complete != null) _complete(true);
    }
}
