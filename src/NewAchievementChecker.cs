/*
 * Rebroadcasts the player's new-achievement count from G.BADGE.quest after every completed network
 * request and once the lobby finishes loading. Nothing is subscribed until Init is called.
 */
using UnityEngine;

public class NewAchievementChecker : MonoBehaviour
{
	//-------------------------------- Init --------------------------
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
	}

	private void OnDestroy()
	{
		// G.ED may already be gone when this object is destroyed, so removal is skipped then.
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_NETWORK_REQUEST, OnCompleteNetworkRequest);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_LOBBY_INIT, OnCompleteNetworkRequest);
		}
	}

	//-------------------------------- Event --------------------------
	private void OnCompleteNetworkRequest(EUIEvent _e)
	{
		// Both events come here, so the count is sent again after each of them.
		G.DispatchEvent(EventCreator.ChangeNewAchievementNum(G.BADGE.quest));
	}
}
