// The game friends tab of the friend list: one row per friend, with picking friends (up to the send limit)
// and sending them keys.
using System.Collections.Generic;
using UnityEngine;

public class MyFriendList : ScrollViewBase
{
	[SerializeField] private UIButton btnSend = null;
	[SerializeField] private UIButton btnSelectAll = null;

	/// <summary>
	/// Pids of the picked friends in picking order; SetTarget keeps it free of repeats and no
	/// longer than SocialPlatformManager.SEND_LIMIT, and it is exactly what Send sends.
	/// </summary>
	private List<string> targetList = new List<string>();

	public void Init(PanelFriendList _owner)
	{
		EventDelegate.Set(btnSend.onClick, OnClick_Send);
		EventDelegate.Set(btnSelectAll.onClick, OnClick_SelectAll);
		btnSelectAll.GetComponent<UIToggle>().value = false;

		List<ScrollViewItemBase.DataBase> _dataList = new List<ScrollViewItemBase.DataBase>();
		List<DUserFriend> _friends = G.FRIENDS.GetGameUsers();
		// friends who can get a key now come first
		_friends.Sort((_a, _b) => (_a.batterySendable == _b.batterySendable) ? 0 : (_a.batterySendable ? -1 : 1));
		for (int i = 0; i < _friends.Count; i++)
		{
			ItemMyFriendList.Data _data = new ItemMyFriendList.Data(i);
			_data.friendInfo = _friends[i];
			_dataList.Add(_data);
		}
		Init("Scene/PanelItems/ItemMyFriendList", _dataList);
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_TARGET, OnToggleKeySendTarget);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_TARGET, OnToggleKeySendTarget);
		}
	}

	ItemMyFriendList.Data FindData(string _pid)
	{
		// Null when no row has the pid; every row is taken to be an ItemMyFriendList.Data.
		return itemDataList.Find(e => (e as ItemMyFriendList.Data).friendInfo.pid == _pid) as ItemMyFriendList.Data;
	}

	void SetTarget(string _pid, bool _selected)
	{
		// Removing first keeps each pid once and lets a friend already picked stay picked at the
		// limit: with the list full and the pid in it, the count drops below the limit and the pid
		// is added back.
		targetList.Remove(_pid);
		if (_selected && targetList.Count < SocialPlatformManager.SEND_LIMIT)
		{
			targetList.Add(_pid);
		}
		// The row's flag follows the list, so a pick refused by the limit shows as not picked.
		FindData(_pid).targetToSendKey = targetList.Contains(_pid);
	}

	// rows show a blocked mark instead of the toggle once the limit is reached
	void NoticeTargetState()
	{
		if (targetList.Count < SocialPlatformManager.SEND_LIMIT)
			G.DispatchEvent(EventCreator.CanKeySendTargetAdd());
		else
			G.DispatchEvent(EventCreator.CannotKeySendTargetAdd());
	}

	void OnToggleKeySendTarget(EUIEvent _e)
	{
		SetTarget(_e.userInfo.pid, _e.selected);
		NoticeTargetState();
	}

	void OnClick_SelectAll()
	{
		bool _select = btnSelectAll.GetComponent<UIToggle>().value;
		for (int i = 0; i < itemDataList.Count; i++)
		{
			DUserFriend _friend = (itemDataList[i] as ItemMyFriendList.Data).friendInfo;
			// Friends who can't get a key are unpicked; the rest are picked in row order until
			// SEND_LIMIT, and any beyond it stay unpicked.
			SetTarget(_friend.pid, _select && _friend.batterySendable);
		}
		G.ED.DispatchEvent<EUIEvent>(EventCreator.ToggleKeySendAll());
		NoticeTargetState();
	}

	void OnClick_Send()
	{
		if (0 == targetList.Count)
			return;
		// The platform message goes first; only when it succeeds is the server asked, and on
		// failure the picks are kept.
		SingletonMB<SocialPlatformManager>.instance.SendMessage_SendBattery(targetList.ToArray(), (_success) => {
			if (!_success)
				return;
			PopupControl.ToggleMiniLoadingPopup(true);
			DRequestParam _param = new DRequestParam();
			// Pids go as one comma-joined field, e.g. "p1,p2".
			_param.Add("friend", string.Join(",", targetList.ToArray()));
			RequestUtil.Api("FRIEND_SEND_BATTERY", _param.ToForm(), OnSuccess_SendKey, OnError_SendKey);
		});
	}

	void OnError_SendKey(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		PopupControl.ShowSocialNotification(TYPE_SOCIAL_NOTIFY.batteryFail);
	}

	void OnSuccess_SendKey(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		List<object> _results = _json.Has("result") ? _json["result"] as List<object> : null;
		if (!_results.IsNullOrEmpty())
		{
			// Each result entry refreshes the friend whose pid it carries; the success notice
			// names only the first entry's friend.
			foreach (object _o in _results)
			{
				var _info = _o as Dictionary<string, object>;
				ItemMyFriendList.Data _data = FindData(_info["pid"].ToString());
				if (null != _data)
					_data.friendInfo.UpdateByJson(_info);
			}
			PopupControl.ShowSocialNotification(TYPE_SOCIAL_NOTIFY.batterySuccess, new string[] { (_results[0] as Dictionary<string, object>)["name"].ToString() });
		}
		// the friends who got a key can't be picked any more
		foreach (string _pid in new List<string>(targetList))
		{
			SetTarget(_pid, false);
		}
		btnSelectAll.GetComponent<UIToggle>().value = false;
		SetDataList(itemDataList);
		NoticeTargetState();
	}
}
