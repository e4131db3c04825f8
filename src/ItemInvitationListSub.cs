// A friend cell of the invitation list: name, picture, and an invite toggle or the invited mark. Toggle clicks
// go to the list as events; at the invite limit, unpicked friends show the blocked mark.
using UnityEngine;

public class ItemInvitationListSub : MonoBehaviour
{
	[SerializeField] private UILabel lbName = null;
	[SerializeField] private UIButton btnInvitation = null;
	[SerializeField] private GameObject invited = null;
	[SerializeField] private GameObject blocked = null;

	private Data data;
	/// <summary>
	/// Starts true and is switched by the CAN/CAN_NOT events, which every cell hears, so reaching
	/// the invite limit affects all cells at once.
	/// </summary>
	private bool canTargetAdd = true;

	public void SetData(Data _data)
	{
		data = _data;
		lbName.text = data.friendInfo.name;
		GetComponent<ProfilePictureSetter>().Set(data.friendInfo);
		Refresh();
	}

	/// <summary>
	/// The listeners live as long as this object. OnDestroy removes them only while G.ED still
	/// exists.
	/// </summary>
	void Awake()
	{
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnRefresh);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CAN_INVITATION_TARGET_ADD, OnCanTargetAdd);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CAN_NOT_INVITATION_TARGET_ADD, OnCannotTargetAdd);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnRefresh);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CAN_INVITATION_TARGET_ADD, OnCanTargetAdd);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CAN_NOT_INVITATION_TARGET_ADD, OnCannotTargetAdd);
		}
	}

	/// <summary>
	/// Returns while no data is set, because the events can arrive before SetData. An invited
	/// friend shows only the invited mark. A friend who is not invited and not picked, at the
	/// limit, shows the blocked mark. Otherwise the toggle shows, with value targetToInvite. For
	/// example, with canTargetAdd false and targetToInvite true the toggle stays visible, so a
	/// picked friend can still be unpicked.
	/// </summary>
	void Refresh()
	{
		if (null == data)
			return;
		bool _invited = data.friendInfo.invited;
		bool _blocked = !_invited && !canTargetAdd && !data.targetToInvite;
		invited.SetActive(_invited);
		blocked.SetActive(_blocked);
		btnInvitation.gameObject.SetActive(!_invited && !_blocked);
		btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
	}

	void OnClick_Invitation()
	{
		// Sends the toggle's value after the click. This cell does not change data.targetToInvite
		// itself.
		G.ED.DispatchEvent(EventCreator.ClickItem_InvitationView(data.friendInfo, btnInvitation.GetComponent<UIToggle>().value));
	}

	void OnRefresh(EUIEvent _e)
	{
		Refresh();
	}

	void OnCanTargetAdd(EUIEvent _e)
	{
		canTargetAdd = true;
		Refresh();
	}

	void OnCannotTargetAdd(EUIEvent _e)
	{
		canTargetAdd = false;
		Refresh();
	}

	public class Data
	{
		public DUserFriend friendInfo;
		public bool targetToInvite;
	}
}
