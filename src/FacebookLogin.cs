/*
 * Links or unlinks the player's social account through a chain of callbacks. The chain runs the
 * social login or logout, an auth check, a profile fetch, a server account lookup, a platform
 * check, and finally a game login. The uid captured at the start is compared with the account the
 * server returns. A missing account, a uid mismatch or a failed final login sends the player back
 * to the title scene; only a matching successful login runs the stored callback. Every ending
 * shown here closes the loading popup opened at the start.
 */
using UnityEngine;
using System;

public class FacebookLogin {

    /// <summary>
    /// Static state shared by the whole chain; a second Login or Logout started before the first
    /// finishes overwrites it.
    /// </summary>
    private static int uid = -1;
    private static Action onCompleteWhileNoChangeAccount = () => { };

    public static void Login( Action _onCompleteWhileNoChangeAccount ) {
        // Expects G.ME.uid to parse as an integer.
        uid = int.Parse( G.ME.uid );
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;
        PopupControl.ToggleMiniLoadingPopup( true );

        SingletonMB<SocialPlatformManager>.instance.LogInFriendSocial( OnComplete_Login );
    }

    public static void Logout( Action _onCompleteWhileNoChangeAccount ) {
        uid = int.Parse( G.ME.uid );
        onCompleteWhileNoChangeAccount = _onCompleteWhileNoChangeAccount;
        PopupControl.ToggleMiniLoadingPopup( true );

        SingletonMB<SocialPlatformManager>.instance.LogOutFriendSocial( OnComplete_Logout );
    }

    static void OnComplete_Login( bool _success ) {
        OnComplete_LoginOrLogout( _success );
    }

    static void OnComplete_Logout( bool _success ) {
        OnComplete_LoginOrLogout( _success );
    }

    static void OnComplete_LoginOrLogout( bool _success ) {
        if ( _success )
            SingletonMB<SocialPlatformManager>.instance.CheckAuth( OnComplete_SocialAuth );
        else
            PopupControl.ToggleMiniLoadingPopup( false );
    }

    /// <summary>
    /// Moves on to GetMyInfo whatever the authorization result.
    /// </summary>
    static void OnComplete_SocialAuth( bool _authorized ) {
        SingletonMB<SocialPlatformManager>.instance.GetMyInfo( OnComplete_SocialInfo );
    }

    static void OnComplete_SocialInfo( bool _success ) {
        // Moves on to the server account check whatever the profile fetch result.
        LoginManager.CheckAccounts( OnComplete_CheckAccounts );
    }

    /// 계정 및 소셜 정보 서버 체크
    static void OnComplete_CheckAccounts( bool _success , DAccount _account ) {
        if ( _account == null )
            GotoTitle();    // 기존 토큰으로 계정 검색이 되지 않음
        else
            LoginManager.CheckPlatforms( _account, OnComplete_CheckPlatforms );
    }

    /// 연동하려는 새 계정이 기존 계정과 일치하는지 확인.
    static void OnComplete_CheckPlatforms(bool _success, DAccount _account)
    {
        // Compares against the uid captured when Login or Logout started.
        if (_account.uid != uid)        // 연동하려는 계정은 기존 계정과 일치하지 않음
        {
            GotoTitle();
        }
            
        else
        {
            // Resolves to the two-argument OnComplete_Login overload below, not the social-login
            // callback.
            LoginManager.Login( _account, OnComplete_Login );
        }
    }

    /// 연동 진행
    static void OnComplete_Login( TYPE_LOGIN_STATUS _type, bool _success ) {
        // 연동 완료
        if ( _type == TYPE_LOGIN_STATUS.login && _success ) {
            PopupControl.ToggleMiniLoadingPopup( false );

            // When the friend platform is no longer logged in, such as after Logout, the cached
            // friend data is replaced with an empty DFriend.
            if ( false == SocialPlatformManager.isFriendLoggedIn )
                G.FRIENDS = new DFriend();

            onCompleteWhileNoChangeAccount();
        }
        else  // 전체로그아웃
            GotoTitle();
    }

    static void GotoTitle() {
        PopupControl.ToggleMiniLoadingPopup( false );
        SceneChanger.ChangeToTitle();
    }
}
