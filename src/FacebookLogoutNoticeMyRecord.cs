/*
 * Same login prompt for the personal record view, driven by Init with a flag for an empty own-rank
 * entry; the root is shown only when that flag is true and the friend login is absent.
 */
using DG.Tweening;
using UnityEngine;

public class FacebookLogoutNoticeMyRecord : MonoBehaviour
{
    [SerializeField]
    private GameObject root = null;

    [SerializeField]
    private UIButton btnLogin = null;

    public void Init(bool _emptyMyRank)
    {
        if (SocialPlatformManager.isFriendLoggedIn == false && _emptyMyRank)
        {
            // ログイン誘導
            root.SetActive(true);
            // Set replaces rather than adds, so calling Init again does not stack handlers.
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
