/*
 * Shows the league restart popup once, when racing is unlocked and the restart flag is set. It
 * calls the caller's callback when the popup closes, or when the lobby switches to the Race scene
 * after Play is pressed. Init must be called to register the scene-change listener.
 */
using UnityEngine;

public class LobbyLeagueRestartOpener : MonoBehaviour
{
    System.Action onComplete = () => { };

    bool leagueRestarted;

    public void Open(System.Action _onComplete)
    {
        onComplete = _onComplete;

        if (!TG.NavUnlock(LOCK_NAV.RaceBronze) || !G.leagueRestart)
        {
            OpenLeagueRestart_End();
            return;
        }

        leagueRestarted = true;
        // Cleared at once so each restart flag shows the popup only once.
        G.leagueRestart = false;

        PanelLeagueRestartInfo panelLeague = PopupControl.OpenPopup(TYPE_POPUP.leagueRestart, gameObject) as PanelLeagueRestartInfo;
        panelLeague.Init(OnClick_PlayRace, OpenLeagueRestart_End);
    }

    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        }
    }

    void OpenLeagueRestart_End()
    {
        onComplete();
        // Reset so a second ending, such as a close followed by a scene change, calls nothing.
        onComplete = () => { };
    }

    void OnClick_PlayRace()
    {
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickLobbyNavigation(LobbySceneType.Race));
    }

    void OnChangeLobbyScene(EUIEvent _e)
    {
        if (_e.lobbySceneType != LobbySceneType.Race)
            return;

        if (leagueRestarted)
        {
            leagueRestarted = false;
            OpenLeagueRestart_End();
        }
    }
}
