// The lobby mail button: opens the mailbox popup.
using UnityEngine;

public class MessageButton : MonoBehaviour
{
	[SerializeField] private UIButton btn = null;

	public void Init()
	{
		EventDelegate.Set(btn.onClick, OnClick_Message);
	}

	private void OnClick_Message()
	{
		PopupControl.OpenPopup(TYPE_POPUP.message);
	}
}
