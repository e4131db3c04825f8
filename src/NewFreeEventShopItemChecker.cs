// Counts the free random boxes of the event shop (daily free box and ad box tickets) after each
// server reply and tells the lobby badges.
using UnityEngine;

public class NewFreeEventShopItemChecker : MonoBehaviour
{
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
		int num = G.AD_TICKET.GetCount(TYPE_REWARD.tbox1D) + G.AD_TICKET.GetCount(TYPE_REWARD.tbox4H);
		G.DispatchEvent(EventCreator.ChangeNewFreeEventShopItemNum(num));
	}
}
