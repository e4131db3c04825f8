/*
 * Opens the notices one popup at a time and skips blocked ones, then shows the lobby web notice if
 * there is one, and finally calls the callback. It only runs when the notice-and-event flag is
 * set, and it clears that flag.
 */
using UnityEngine;

public class LobbyNoticeOpener : MonoBehaviour 
{
    GameObject uiRoot = null;
    int noticeIdx;
    System.Action onComplete = () => { };

    public void Open(GameObject _uiRoot, System.Action _onComplete)
    {
        uiRoot = _uiRoot;

        onComplete = _onComplete;

        if (G.openNoticeAndEvent)
        {
            G.openNoticeAndEvent = false;
            OpenNoticePanel();
        }
        else
        {
            OnEndAll();
        }
    }

    void OpenNoticePanel()
    {
        if (G.NOTICE.infos.IsNullOrEmpty())
        {
            OnEndNoticePanel();
            return;
        }

        DNotice data = G.NOTICE.infos[noticeIdx];

        if (G.NOTICE.IsBlocked(data.id))
        {
            OnEndNoticePanel();
        }
        else
        {
            PanelNotice panelNotice = PopupControl.OpenPopup(TYPE_POPUP.notice, uiRoot) as PanelNotice;
            panelNotice.OnClosePanel = OnEndNoticePanel;
            // The second argument is true for every notice type except a plain notice.
            panelNotice.Init(data, data.type != TYPE_NOTICE.notice);
        }
    }

    void OnEndNoticePanel()
    {
        // Advancing before the check lets blocked and closed notices both move on. With 3 notices
        // and the second blocked, notice 0 is shown, 1 is skipped, 2 is shown, and index 3 ends
        // the list.
        noticeIdx++;

        // 공지사항이 남아 있으면 계속해서 열어준다.
        if (noticeIdx < G.NOTICE.infos.Count)
        {
            OpenNoticePanel();
        }
        else if (G.NOTICE.hasLobbyNotice)
        {
            OpenNoticeWeb();
        }
        else
        {
            OnEndAll();
        }
    }

    void OpenNoticeWeb()
    {
        // Parented to this object rather than to uiRoot.
        PanelWebViewBase panelWebView = PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject) as PanelWebViewBase;
        panelWebView.OnClosePanel = OnEndNoticeWeb;
        panelWebView.Init(UDWManager.noticeLobbyPopupUrl, true);
    }

    void OnEndNoticeWeb()
    {
        OnEndAll();
    }

    void OnEndAll()
    {
        uiRoot = null;
        // Reset so the next Open starts again from the first notice.
        noticeIdx = 0;

        onComplete();
        onComplete = () => { };
    }
}
