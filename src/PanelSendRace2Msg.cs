/*
 * Confirm dialog that stores a friend in Init. OK sends a race message through
 * SocialPlatformManager and closes only if the send succeeds; Cancel just closes.
 */
using UnityEngine;

public class PanelSendRace2Msg : BasePanel
{
    [SerializeField] private UIButton btnOK;
    [SerializeField] private UIButton btnCancel;

    private DUserFriend friendInfo;

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(DUserFriend _friendInfo)
    {
        friendInfo = _friendInfo;
        StartTweenDelay(() =>
        {
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnOK.onClick, OnClick_OK);
        EventDelegate.Set(btnCancel.onClick, OnClick_Cancel);

        base.InitPanel();
    }

    private void OnClick_OK()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // Sends the current lobby stage turn plus one, so turn 4 sends 5.
        SingletonMB<SocialPlatformManager>.instance.SendMessage_SendRaceMessage(friendInfo.pid, G.LOBBY_RAC.stage.turn + 1, delegate(bool _success)
        {
			PopupControl.ToggleMiniLoadingPopup(false); 

            if (_success == true)
            {
                // On failure the loading indicator is cleared but the dialog stays open.
                Close();
            } 
        });
    }

    private void OnClick_Cancel()
    {
        Close();
    }
}
