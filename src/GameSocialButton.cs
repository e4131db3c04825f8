/*
 * Slides a social panel open or shut from a main button, and sends its two buttons to achievements
 * or the leaderboard. Awake wires all three buttons and hides the panel. Open and Close play both
 * tweens together and keep IsOpened in step. When the game is not signed in, each sub-button
 * starts sign-in with a callback that opens the confirmation popup.
 */
using UnityEngine;

public class GameSocialButton : MonoBehaviour {

    [SerializeField]
    private TweenPosition moveTween;
    [SerializeField]
    private TweenAlpha alphaTween;

    [SerializeField]
    private UIButton btnMain;
    [SerializeField]
    private UIButton btnAchievement;
    [SerializeField]
    private UIButton btnLeaderboard;

    /// <summary>
    /// Set as soon as a tween starts, not when it ends, so a click mid-animation flips the
    /// direction.
    /// </summary>
    private bool IsOpened;

    private void Awake()
    {
        // Set replaces any delegates already on onClick, so each button runs only its handler
        // here.
        EventDelegate.Set(btnMain.onClick, OnClick_Main);
        EventDelegate.Set(btnAchievement.onClick, OnClick_Achievement);
        EventDelegate.Set(btnLeaderboard.onClick, OnClick_Leaderboard);
        // The panel starts hidden, so Open must activate it before the tweens can show anything.
        NGUITools.SetActive(moveTween.gameObject, false);


    }

    private void Open()
    {
        NGUITools.SetActive(moveTween.gameObject, true);
        moveTween.PlayForward();
        alphaTween.PlayForward();
        IsOpened = true;
    }
    private void Close()
    {
        moveTween.PlayReverse();
        alphaTween.PlayReverse();
        IsOpened = false;
    }

    private void OnClick_Main()
    {
        if (IsOpened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    private void OnClick_Achievement()
    {
        if (SocialPlatformManager.isGameLoggedIn)
        {
            SingletonMB<SocialPlatformManager>.instance.ShowAchievements((bool _result) =>
            {
            });
        }

        else
        {
            SingletonMB<SocialLoginManager>.instance.LogInGameSocial(() =>
{
    PanelSocialLoginConfirm popup = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
    popup.Init(PanelSocialLoginConfirm.SocialType.Game, true);
});
        }
    }
    private void OnClick_Leaderboard()
    {
        if (SocialPlatformManager.isGameLoggedIn)
        {
            SingletonMB<SocialPlatformManager>.instance.ShowLeaderboard((bool _result) =>
            {
            });
        }

        else
        {
            // Same flow as the achievements button.
            SingletonMB<SocialLoginManager>.instance.LogInGameSocial(() =>
{
    PanelSocialLoginConfirm popup = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
    popup.Init(PanelSocialLoginConfirm.SocialType.Game, true);
});
        }
    }
}
