// The product list of the event shop (rows are ItemEventShopList).
using System.Collections.Generic;

public class EventShopList : ScrollViewBase
{
	public void Init(List<ScrollViewItemBase.DataBase> _itemDataList)
	{
		Init("Scene/PanelItems/ItemEventShopList", _itemDataList);
	}
}
