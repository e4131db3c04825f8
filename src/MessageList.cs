// The mailbox list (rows are ItemMessageList); a mail read or claimed leaves the list.
using System.Collections.Generic;

public class MessageList : ScrollViewBase
{
	public void Init(List<ScrollViewItemBase.DataBase> _itemDataList)
	{
		Init("Scene/PanelItems/ItemMessageList", _itemDataList);
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.SUCCESS_MSG_READ, OnSuccessMsgRead);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.SUCCESS_MSG_READ, OnSuccessMsgRead);
		}
	}

	void OnSuccessMsgRead(EUIEvent _e)
	{
		RemoveData(_e.id);
	}
}
