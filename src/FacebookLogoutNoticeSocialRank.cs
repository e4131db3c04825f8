/*
 * Same login prompt for the social ranking, driven by Init with the number of ranking entries; for
 * example Init(0) while logged out shows the prompt, and Init(3) hides it.
 */
using DG.Tweening;
using UnityEngine;

public class FacebookLogoutNoticeSocialRank : MonoBehaviour
{
    [SerializeField]
    private GameObject root = null;

    [SerializeField]
    private UIButton btnLogin = null;

    public void Init(int _rankCount)
    {
        if (SocialPlatformManager.isFriendLoggedIn == false && _rankCount == 0)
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

    /// <summary>
    /// Keeps the prompt hidden by default until Init has decided from the ranking count.
    /// </summary>
    private void Awake()
    {
        root.SetActive(false);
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
