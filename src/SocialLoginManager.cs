/*
 * Runs a social sign-in or sign-out and then re-validates the game account through a chain of
 * callbacks. Each public entry shows the mini loading popup, records the current numeric uid and
 * the caller's callback in static fields, and starts the platform action. Completions then run in
 * order: auth check, profile fetch, account lookup, platform check, game login. A null account, a
 * changed uid or a failed login leaves through GotoTitle; only a successful login with the same
 * uid runs the stored callback.
 */
using System;
using UnityEngine;

public class SocialLoginManager : SingletonMB<SocialLoginManager>
{
    public void LogInGameSocial(Action _onCompleteWhileNoChangeAccount)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        // int.Parse throws if G.ME.uid is not numeric; the value is kept so
        // OnComplete_CheckPlatforms can detect a switch to another account.
        uid = int.Parse(G.ME.uid);
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;

        SingletonMB<SocialPlatformManager>.instance.LogInGameSocial(OnComplete_LoginOrLogout);
    }

    public void LogOutGameSocial(Action _onCompleteWhileNoChangeAccount)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        uid = int.Parse(G.ME.uid);
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;

        SingletonMB<SocialPlatformManager>.instance.LogOutGameSocial(OnComplete_LoginOrLogout);
    }

    public void LogInFriendSocial(Action _onCompleteWhileNoChangeAccount)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        uid = int.Parse(G.ME.uid);
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;

        SingletonMB<SocialPlatformManager>.instance.LogInFriendSocial(OnComplete_LoginOrLogout);
    }

    public void LogOutFriendSocial(Action _onCompleteWhileNoChangeAccount)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        uid = int.Parse(G.ME.uid);
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;

        SingletonMB<SocialPlatformManager>.instance.LogOutFriendSocial(OnComplete_LoginOrLogout);
    }

    void OnComplete_LoginOrLogout(bool _success)
    {
        // On failure only the loading popup is hidden; the stored callback is not run and stays
        // until the next entry call replaces it.
        if (!_success)
        {
            // 로그인 실패
            PopupControl.ToggleMiniLoadingPopup(false);
            return;
        }

        // 인증체크
        SingletonMB<SocialPlatformManager>.instance.CheckAuth(OnComplete_SocialAuth);
    }

    void OnComplete_SocialAuth(bool _authorized)
    {
        SingletonMB<SocialPlatformManager>.instance.GetMyInfo(OnComplete_SocialInfo);
    }

    void OnComplete_SocialInfo(bool _success)
    {
        LoginManager.CheckAccounts(OnComplete_CheckAccounts);
    }

    void OnComplete_CheckAccounts(bool _success, DAccount _account)
    {
        if (_account == null)
        {
            GotoTitle();
            return;
        }

        LoginManager.CheckPlatforms(_account, OnComplete_CheckPlatforms);
    }

    void OnComplete_CheckPlatforms(bool _success, DAccount _account)
    {
        // A different uid means the social login resolved to another account, so the game returns
        // to the title instead of continuing.
        if (_account.uid != uid)
        {
            GotoTitle();
            return;
        }

        LoginManager.Login(_account, OnComplete_Login);
    }

    void OnComplete_Login(TYPE_LOGIN_STATUS _type, bool _success)
    {
        if (_type == TYPE_LOGIN_STATUS.login && _success)
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            // Without a friend-platform login the friend data is replaced by an empty DFriend.
            if (!SocialPlatformManager.isFriendLoggedIn)
                G.FRIENDS = new DFriend();

            #region 마무리

            onCompleteWhileNoChangeAccount();
            // Cleared after the call so the callback runs once per entry call.
            onCompleteWhileNoChangeAccount = null;

            #endregion
        }
        else
        {
            GotoTitle();
        }
    }

    void GotoTitle()
    {
        // Drops the pending callback before the scene change, so it is not run on this path.
        PopupControl.ToggleMiniLoadingPopup(false);
        onCompleteWhileNoChangeAccount = null;
        SceneChanger.ChangeToTitle();
    }

    static int uid = -1;
    static Action onCompleteWhileNoChangeAccount = () => { };
}
