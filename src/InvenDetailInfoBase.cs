// The detail pane of the cubie or pet inventory: the focused unit's name, texts and skill, and the button
// that equips it (the server learns the choice when the inventory closes).
using UnityEngine;

public class InvenDetailInfoBase : MonoBehaviour
{
	[SerializeField] private UILabel lblName = null;
	[SerializeField] private UILabel lblInfo = null;
	[SerializeField] private UILabel lblDescGet = null;
	[SerializeField] private UILabel lblUniqueSkill = null;
	[SerializeField] private UISprite sprUniqueSkill = null;
	[SerializeField] private UIButton btnSelect = null;
	[SerializeField] private GameObject playingMark = null;

	private PanelInvenBase inven;
	private PanelInvenBase.DataBase data;

	/// <summary>
	/// Until this runs, focus events are ignored because inven is null.
	/// </summary>
	public void Init(PanelInvenBase _inven)
	{
		inven = _inven;
		EventDelegate.Set(btnSelect.onClick, OnClick_Select);
	}

	void Awake()
	{
		// Listens from Awake, so G.ED must exist before this object wakes; OnDestroy checks it
		// because the dispatcher goes with the scene.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
		}
	}

	void Show()
	{
		lblName.text = data.GetName();
		lblInfo.text = data.GetDetailInfo();
		// how to get it, while not owned
		lblDescGet.text = data.has ? string.Empty : data.GetDescGet();
		lblUniqueSkill.text = data.GetUniqueSkillDesc();
		sprUniqueSkill.spriteName = data.GetUniqueSkillIconName();
		NGUITools.SetActive(sprUniqueSkill.gameObject, !string.IsNullOrEmpty(sprUniqueSkill.spriteName));
		// Equipping is offered only for an owned unit that is not already in play; an equipped one
		// shows the playing mark instead.
		NGUITools.SetActive(btnSelect.gameObject, data.has && !data.IsPlaying());
		NGUITools.SetActive(playingMark, data.IsPlaying());
	}

	void OnFocusGroupDetailListItem(EUIEvent _e)
	{
		if (null == inven)
			return;
		// The event's id is the focused cell's PID.
		data = inven.GetInvenData(_e.id);
		Show();
	}

	void OnClick_Select()
	{
		// Pets replace G.ME.pet and every other type replaces G.ME.car, with the owned entry of
		// that PID; Show then runs again so the button hides and the playing mark appears.
		int _pid = data.GetPID();
		if (TYPE_REWARD.pet == data.GetRewardType())
		{
			G.ME.pet = G.ME.purchasedPetList.Find(e => e.pid == _pid);
			G.ED.DispatchEvent(EventCreator.ChangeMyPetOnUI());
		}
		else
		{
			G.ME.car = G.ME.purchasedCarList.Find(e => e.pid == _pid);
			G.ED.DispatchEvent(EventCreator.ChangeMyCubieOnUI());
		}
		Show();
	}
}
