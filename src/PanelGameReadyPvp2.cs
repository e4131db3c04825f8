/*
 * Shows a race information panel. On init it shows a mini loading popup and sends
 * "GAME_RACE2_READY". Once both the reply and the opening tween are done, it fills the reset
 * countdown, the race message list and a social prompt. On error it hides the loader and closes
 * the panel. One button starts a friend social login; the other opens the friend list on its
 * invitation tab and closes this panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameReadyPvp2 : BasePanel
{
    [SerializeField] GameObject facebookLogin;
    [SerializeField] UIButton btnFacebook;

    [SerializeField] GameObject invite;
    [SerializeField] UIButton btnInvitation;

    [SerializeField] UILabel lblReset;
    [SerializeField] RaceMsgList raceMsgList;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        // With autoStartTween off, the request goes out first and the opening tween is started
        // explicitly by StartTweenDelay after base init.
        autoStartTween = false;

        RequestInfo();

        EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
        EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);

        base.InitPanel();
        StartTweenDelay(() => { });
    }

    private void RequestInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        RequestUtil.Api("GAME_RACE2_READY", ProcInit_Complete, ProcInit_Error);
    }

    void ProcInit_Error(TYPE_ERROR_MSG _type)
    {
        // Both reply handlers go through DoAfterTweenCompleted, so the loader is hidden and the
        // panel changed only after the opening tween ends.
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            Close();
        });
    }

    void SetSocialState(Dictionary<string, object> _json)
    {
        NGUITools.SetActive(facebookLogin, false);
        NGUITools.SetActive(invite, false);

        // The login prompt wins: it shows only when the user is not socially logged in and has no
        // game friends. Otherwise the invite shows only when the game friend list is empty; with
        // friends, both stay hidden.
        if (!SocialPlatformManager.isFriendLoggedIn && G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(facebookLogin, true);
            return;
        }

        if (G.FRIENDS.GetGameUsers().Count == 0)
        {
            NGUITools.SetActive(invite, true);
        }
    }

    void ProcInit_Complete(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            // "remain" is parsed as an int and negated before ConvertTimeAgo, e.g. remain 3600 is
            // passed as -3600; a non-numeric value makes int.Parse throw.
            lblReset.text = TimeUtil.ConvertTimeAgo(-int.Parse(_json["remain"].ToString()), false);

            raceMsgList.Init(this, _json);

            SetSocialState(_json);            
        });
    }

    void OnClick_Facebook()
    {
        SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(() =>
        {
            PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
            panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
        });
    }

    void OnClick_Invite ()
    {
        PanelFriendList panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject) as PanelFriendList;
        panel.OpenInvitationTab();
        // This panel closes after the friend list has been opened with this panel's gameObject.
        Close();
    }

    public void OnClick_Close ()
    {
        Close();
    }
}
