/*
 * Relays the current cube4H ad ticket count to listeners whenever a network request completes or
 * the lobby finishes initializing; Init subscribes both events, OnDestroy removes them.
 */
using UnityEngine;

public class AdCubistalAmountChecker : MonoBehaviour {
	public void Init() {
		G.ED.AddEventListener<EUIEvent>( CubieEventType.COMPLETE_NETWORK_REQUEST , OnCompleteNetworkRequest );
		G.ED.AddEventListener<EUIEvent>( CubieEventType.COMPLETE_LOBBY_INIT , OnCompleteNetworkRequest );
	}

	private void OnDestroy() {
		if ( G.ED != null ) {
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.COMPLETE_NETWORK_REQUEST , OnCompleteNetworkRequest );
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.COMPLETE_LOBBY_INIT , OnCompleteNetworkRequest );
		}
	}

	/// <summary>
	/// Both events share this handler, which ignores the event and re-reads the count.
	/// </summary>
	private void OnCompleteNetworkRequest( EUIEvent _e ) {
		int num = G.AD_TICKET.GetCount( TYPE_REWARD.cube4H );
		G.DispatchEvent( EventCreator.NoticeAdCubistalNum( num ) );
	}
}
