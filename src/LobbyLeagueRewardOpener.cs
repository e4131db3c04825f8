/*
 * Shows the league reward popup once, when racing is unlocked and the reward flag is set, and
 * clears that flag. It calls the callback when the popup closes, or at once when the popup is
 * skipped.
 */
using UnityEngine;

public class LobbyLeagueRewardOpener : MonoBehaviour
{
    System.Action onComplete = () => { };

    public void Open(System.Action _onComplete)
    {
        onComplete = _onComplete;

        if (!TG.NavUnlock(LOCK_NAV.RaceBronze) || !G.leagueRewardOpen)
        {
            OpenLeagueReward_End();
            return;
        }

        G.leagueRewardOpen = false;

        PanelLeagueReward panelLeague = PopupControl.OpenPopup(TYPE_POPUP.leagueReward, gameObject) as PanelLeagueReward;
        panelLeague.Init(OpenLeagueReward_End);
    }

    void OpenLeagueReward_End()
    {
        onComplete();
        onComplete = () => { };
    }

}
