/*
 * Runs the lobby-entry popups as a chain: attendance, then notices, then the league restart
 * notice, then the caller's completion callback. Each step opens a popup whose close callback
 * starts the next step, or skips straight on when there is nothing to show. noticeIdx and
 * onComplete hold the progress between steps. ProcEnd resets them, so Open can start a new chain
 * afterwards.
 */
using UnityEngine;

/// <summary>
/// 메인로비에서 시작될 때 발생할 수 있는 팝업들
/// </summary>
public class LobbyBeginningPopup : MonoBehaviour
{
    #region Value
    private GameObject uiRoot;
    private System.Action onComplete = () => { };
    
    #region Notice
    private int noticeIdx;
    #endregion
    #region League

    static System.Action onClickPlayRace;

    static System.Action procEnd;
    bool leagueRestarted;

    #endregion
    #endregion

    #region Method

    public void Open(GameObject _uiRoot, System.Action _onComplete)
    {
        uiRoot = _uiRoot;
        onComplete = _onComplete;

        // The daily reset runs before any popup opens, so OpenNotice's IsBlocked checks already
        // see the cleared notice block data.
        if (G.VISIT.isFirstAccessDaily)
        {
            G.VISIT.Clear();
            G.NOTICE.ClearBlockIds();
        }

        if (G.ATTEND.IsNullOrEmpty())
        {
            OpenAttend_End();
        }
        else
        {
            OpenAttend();
        }
    }

    #region Event

    void Awake()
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
    #endregion

    #region Attend
    void OpenAttend()
    {
        PanelEvent panelAttend = PopupControl.OpenPopup(TYPE_POPUP.events, uiRoot) as PanelEvent;
        panelAttend.OnClosePanel = OpenAttend_End;
        panelAttend.Init(true);
    }

    void OpenAttend_End()
    {
        // The notice step happens once per setting of G.openNoticeAndEvent. The flag is cleared
        // before notices open, so a later chain skips straight to the league step.
        if (G.openNoticeAndEvent)
        {
            G.openNoticeAndEvent = false;
            OpenNotice();
        }
        else
        {
            OpenLeagueRestart();
        }
    }
    #endregion

    #region Notice

    void OpenNotice()
    {
        if (G.NOTICE.infos.IsNullOrEmpty())
        {
            OpenLeagueRestart();
            return;
        }

        // noticeIdx walks G.NOTICE.infos in order. For example, with three notices where the
        // second is blocked: index 0 is shown, index 1 is skipped through OpenNotice_End, index 2
        // is shown, then index 3 reaches Count and the league step runs.
        DNotice info = G.NOTICE.infos[noticeIdx];

        if (G.NOTICE.IsBlocked(info.id))
        {
            OpenNotice_End();
        }
        else
        {
            PanelNotice notice = PopupControl.OpenPopup(TYPE_POPUP.notice, uiRoot) as PanelNotice;
            notice.OnClosePanel = OpenNotice_End;
            notice.Init(info, info.type != TYPE_NOTICE.notice);
        }
    }

    void OpenNotice_End()
    {
        noticeIdx++;

        if (noticeIdx < G.NOTICE.infos.Count)
        {
            OpenNotice();
            return;
        }

        OpenLeagueRestart();
    }
    #endregion
    #region LeagueReset
    void OpenLeagueRestart()
    {
        // The restart notice needs the Race navigation unlocked and G.leagueRestart set. The flag
        // is cleared right after opening, so the notice appears once.
        if (!TG.NavUnlock(LOCK_NAV.Race) || !G.leagueRestart)
        {
            OpenLeagueRestart_End();
            return;
        }
        // leagueRestarted marks the restart panel as open. A switch to the Race lobby scene, for
        // example from OnClick_PlayRace, can then finish the chain in OnChangeLobbyScene.
        leagueRestarted = true;
        PanelLeagueRestartInfo panel = PopupControl.OpenPopup(TYPE_POPUP.leagueRestart, gameObject) as PanelLeagueRestartInfo;
        panel.Init(OnClick_PlayRace, OpenLeagueRestart_End);
        G.leagueRestart = false;
    }

    void OpenLeagueRestart_End()
    {
        leagueRestarted = false;
        ProcEnd();
    }
    #endregion

    void OnClick_PlayRace()
    {
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickLobbyNavigation(LobbySceneType.Race));
    }
    #endregion

    #region Util

    void ProcEnd()
    {
        onComplete();

        uiRoot = null;
        noticeIdx = 0;
        // Replacing onComplete with a no-op after calling it means a repeated ProcEnd does not
        // notify the caller a second time.
        onComplete = () => { };

        G.leagueReward = null;
        G.prevLeagueInfo = null;
    }

    void OnChangeLobbyScene(EUIEvent _e)
    {
        if (_e.lobbySceneType != LobbySceneType.Race) return;

        if (leagueRestarted)
        {
            leagueRestarted = false;
            OpenLeagueRestart_End();
        }
    }
    #endregion
}
