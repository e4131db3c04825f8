/*
 * Event shop entry button: a click opens the event shop popup. A new-item mark shows only while
 * the home tutorial check passes and the last free-item count notice was above zero.
 */
using UnityEngine;

public class EventShopButton : MonoBehaviour
{
	[SerializeField]
	private UIButton btn;

	[SerializeField]
	private GameObject newMark;

	[SerializeField]
	private Transform posAU;

	/// <summary>
	/// Must be called for the mark ever to appear, since Awake only hides it and only OnNotice
	/// shows it.
	/// </summary>
	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnNotice);
	}

	private void Awake()
	{
		newMark.SetActive(false);
		EventDelegate.Set(btn.onClick, OnClick_Shop);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnNotice);
		}
	}

	private void OnNotice(EUIEvent _e)
	{
		newMark.SetActive(false);
		if (TG.Check_HomeTutoOpen() && 0 < _e.num)
		{
			newMark.SetActive(true);
		}
	}

	private void OnClick_Shop()
	{
		PopupControl.OpenPopup_Shop(TYPE_POPUP.eventShop);
	}
}
