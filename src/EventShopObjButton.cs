/*
 * Supplies the free event-shop item count change as this notice button's event type.
 */
using UnityEngine;

public class EventShopObjButton : NoticeObjectButton
{
	protected override CubieEventType GetNoticeEventType()
	{
        return CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM;
	}
}
