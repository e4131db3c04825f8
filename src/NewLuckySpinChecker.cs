/*
 * Rebroadcasts the lucky-spin count as a ChangeLuckySpinNum event whenever a network request or
 * the lobby init completes. Both events go to one handler, so either trigger sends the same count.
 * Nothing is heard until Init is called, and OnDestroy removes both listeners.
 */
using UnityEngine;



public class NewLuckySpinChecker : MonoBehaviour
{
	#region public functions
	
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
	}

	#endregion



	#region MonoBehaviour functions

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
		}
	}
	
	#endregion



	#region Event Listener

	private void OnCompleteNetworkRequest(EUIEvent _e)
	{
		int newSpinNum = G.SPIN.info.count;
		// Ad-paid spins report 0, so info.count 3 with moneyType ad still sends 0.
		if (TYPE_MONEY.ad == G.SPIN.moneyType)
		{
			newSpinNum = 0;
		}

		G.DispatchEvent<EUIEvent>(EventCreator.ChangeLuckySpinNum(newSpinNum));
	}

	#endregion
}
