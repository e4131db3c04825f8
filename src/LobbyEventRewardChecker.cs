/*
 * After Init, this reopens the event popup each time a popup closes, as long as no popup is left
 * open and event data is still cached.
 */
using UnityEngine;

public class LobbyEventRewardChecker : MonoBehaviour
{
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_POPUP, OnClosePopup);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_POPUP, OnClosePopup);
        }
    }

    void OnClosePopup(EUIEvent _e)
    {
        // 다다른 팝업 다 닫혓으면
        if (PopupControl.Empty() && G.EVENT.hasCache)
        {
            PanelEvent panelEvent = PopupControl.OpenPopup(TYPE_POPUP.events) as PanelEvent;
            panelEvent.Init(true);
        }
    }
}
