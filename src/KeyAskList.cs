// The friends to ask for keys (rows of two ItemKeyAskListSub cells): pick friends, or all, and ask them
// through the social platform.
using System.Collections.Generic;
using UnityEngine;

public class KeyAskList : ScrollViewBase
{
	/// <summary>
	/// Number of friend cells in one row.
	/// </summary>
	private readonly int SUB_NUM = 2;

	[SerializeField] private UIButton btnAsk = null;
	[SerializeField] private UIToggle toggleSelectAll = null;

	private List<ItemKeyAskListSub.Data> subDataList = new List<ItemKeyAskListSub.Data>();

	/// <summary>
	/// Friends are grouped into rows of SUB_NUM: a new row starts whenever i is a multiple of 2.
	/// With 5 friends the rows are [0,1], [2,3] and [4]. A row's dataID is its index. subDataList
	/// holds every friend's entry, and the same objects sit in the rows, so what a cell's toggle
	/// writes is seen by GetTargets.
	/// </summary>
	public void Init()
	{
		EventDelegate.Set(btnAsk.onClick, OnClick_Ask);
		EventDelegate.Set(toggleSelectAll.onChange, OnChange_SelectAll);

		List<DUserFriend> _friends = G.FRIENDS.GetGameUsers();
		List<ScrollViewItemBase.DataBase> _rows = new List<ScrollViewItemBase.DataBase>();
		for (int i = 0; i < _friends.Count; i++)
		{
			ItemKeyAskListSub.Data _sub = new ItemKeyAskListSub.Data();
			_sub.friendInfo = _friends[i];
			subDataList.Add(_sub);
			if (0 == i % SUB_NUM)
			{
				ItemKeyAskList.Data _row = new ItemKeyAskList.Data(_rows.Count);
				_row.subDataList = new List<ItemKeyAskListSub.Data>();
				_rows.Add(_row);
			}
			(_rows[_rows.Count - 1] as ItemKeyAskList.Data).subDataList.Add(_sub);
		}
		Init("Scene/PanelItems/ItemKeyAskList", _rows);
	}

	List<string> GetTargets()
	{
		return subDataList.FindAll(e => e.targetToAsk).ConvertAll(e => e.friendInfo.pid);
	}

	/// <summary>
	/// Select-all picks only the first SEND_LIMIT friends; clearing it unpicks everyone. The rows
	/// are then redrawn from itemDataList, if it is set, so the cells' toggles follow.
	/// </summary>
	void OnChange_SelectAll()
	{
		for (int i = 0; i < subDataList.Count; i++)
		{
			subDataList[i].targetToAsk = toggleSelectAll.value && i < SocialPlatformManager.SEND_LIMIT;
		}
		if (null != itemDataList)
			SetDataList(itemDataList);
	}

	/// <summary>
	/// With no friend picked nothing is sent. A failed send changes nothing. A successful send
	/// closes the loading popup, clears every pick and opens the confirm popup.
	/// </summary>
	void OnClick_Ask()
	{
		List<string> _targets = GetTargets();
		if (0 == _targets.Count)
			return;
		SingletonMB<SocialPlatformManager>.instance.SendMessage_RequestBattery(_targets.ToArray(), (_success) => {
			if (!_success)
				return;
			PopupControl.ToggleMiniLoadingPopup(false);
			toggleSelectAll.value = false;
			OnChange_SelectAll();
			(PopupControl.OpenPopup(TYPE_POPUP.keyRequestConfirm, gameObject) as PanelKeyRequestConfirm).Init();
		});
	}
}
