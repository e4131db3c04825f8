/*
 * Shows a login prompt only when, at Awake, the player is not logged in to the friend network and
 * has no game-user friends; the button starts the friend login and hands it a callback that opens
 * the confirmation popup.
 */
using DG.Tweening;
using UnityEngine;

public class FacebookLogoutNotice : MonoBehaviour
{
    [SerializeField]
    private GameObject root = null;

    [SerializeField]
    private UIButton btnLogin = null;

    private void Awake()
    {
        if (SocialPlatformManager.isFriendLoggedIn == false && G.FRIENDS.GetGameUsers().Count == 0)
        {
            // ログイン誘導
            root.SetActive(true);
            // EventDelegate.Set replaces any earlier click handlers, so the button only ever runs
            // this one.
            EventDelegate.Set(btnLogin.onClick, OnClick_Login);
        }
        else
        {
            root.SetActive(false);
        }
    }

    private void OnClick_Login()
    {
        SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(
            () =>
            {
                PanelSocialLoginConfirm p = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                p.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
            }
           );
    }
}
