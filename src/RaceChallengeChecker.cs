/*
 * Keeps the race challenge count current by re-broadcasting G.BADGE.vs after every completed
 * network request and after lobby init. Init must be called to subscribe, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class RaceChallengeChecker : MonoBehaviour
{

    #region Property
    #endregion
    
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
    }

    private void OnDestroy()
    {
        // The null check lets teardown go ahead when G.ED no longer exists.
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
        }
    }

    private void OnCompleteNetworkRequest(EUIEvent _e)
    {
        G.DispatchEvent(EventCreator.ChangeRaceChallengeNum(G.BADGE.vs));
    }
}
