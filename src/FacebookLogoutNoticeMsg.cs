/*
 * Same login prompt for the messages view, except the caller decides through Init whether messages
 * are empty, so the check can be re-run whenever the list is refreshed.
 */
using DG.Tweening;
using UnityEngine;

public class FacebookLogoutNoticeMsg : MonoBehaviour
{
    [SerializeField]
    private GameObject root = null;

    [SerializeField]
    private UIButton btnLogin = null;

    public void Init(bool _msgEmpty)
    {
        if (SocialPlatformManager.isFriendLoggedIn == false && _msgEmpty)
        {
            // ログイン誘導
            root.SetActive(true);
            EventDelegate.Set(btnLogin.onClick, OnClick_Login);
        }
        else
        {
            root.SetActive(false);
        }
    }

    private void OnClick_Login()
    {
        // The popup opens inside the callback handed to LogInFriendSocial, not straight after this
        // call returns.
        SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(
            () =>
            {
                PanelSocialLoginConfirm p = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
                p.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
            }
           );
    }
}
