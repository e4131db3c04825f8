/*
 * Shows the event popup when event data is cached. Once it closes, or at once if there is no data,
 * it starts the popup-close watcher on this object and calls the caller's callback.
 */
using UnityEngine;

public class LobbyAttendOpener : MonoBehaviour
{
    GameObject uiRoot = null;

    System.Action onComplete = () => { };

    public void Open(GameObject _uiRoot, System.Action _onComplete)
    {
        uiRoot = _uiRoot;
        onComplete = _onComplete;

        if (G.EVENT.hasCache)
        {
            PanelEvent panelEvent = PopupControl.OpenPopup(TYPE_POPUP.events, uiRoot) as PanelEvent;
            panelEvent.OnClosePanel = OpenAttend_End;
            panelEvent.Init(true);
        }
        else
        {
            OpenAttend_End();
        }
    }

    private void OpenAttend_End()
    {
        uiRoot = null;
        GetComponent<LobbyEventRewardChecker>().Init();
        onComplete();
        // Reset so a later call cannot fire the caller's callback a second time.
        onComplete = () => { };
    }
}
