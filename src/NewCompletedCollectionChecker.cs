/*
 * After each completed network request and when the lobby finishes loading, reads the car and pet
 * collection badge counts from G.BADGE. It broadcasts each count on its own and then their sum.
 * Init must be called to subscribe, and OnDestroy unsubscribes if G.ED still exists.
 */
using UnityEngine;

public class NewCompletedCollectionChecker : MonoBehaviour
{
	//-------------------------------- Init --------------------------
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
	}

	private void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
		}
	}

    private void OnCompleteNetworkRequest(EUIEvent _e)
    {
        // Both listeners come here, so all three counts are sent again after either event.
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNumCubie(G.BADGE.carCollection));
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNumPet(G.BADGE.petCollection));

        // With 2 new car collections and 1 new pet collection, the total sent is 3.
        int count = G.BADGE.carCollection + G.BADGE.petCollection;
        G.DispatchEvent(EventCreator.ChangeNewCompleteCollectionNum(count));
    }
}
