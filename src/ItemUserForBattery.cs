/*
 * Friend row for the battery screen. On top of the base fields it shows one of three states for
 * game friends (ready to send, waiting with a countdown, or blocked) and invite or invited for
 * other users. A child toggle named CB_Select reports selection through onToggle with the user's
 * pid. Update keeps the countdown current while a friend is waiting.
 */
using System;
using UnityEngine;

public class ItemUserForBattery : ItemUserBase
{
	public UIWidget	grpBatteryBlocked;

	public UIWidget	grpBatteryReady;

	public UIWidget	grpBatteryWait;

	public UILabel	lblWaitTime;


	public UIWidget	grpBatteryInvite;

	public UIWidget	grpBatteryInvited;

	UIToggle	cb_Select;

	public bool Select
	{
		get { return cb_Select.value; }
		set {
			cb_Select.value = value;
			// Setting Select calls onToggle itself, and the toggle's own change handler can call
			// it again through OnToggle.
			onToggle(info.pid, cb_Select.value);
		}
	}

	/// <summary>
	/// Starts as an empty handler, so calling it needs no null check when no listener is set.
	/// </summary>
	public Action<string, bool>	onToggle		= (_pid, _selected) => {};





	/// <summary>
	/// 제품 정보를 갱신합니다.
	/// </summary>
	public override void UpdateProductState()
	{
		base.UpdateProductState();

		// The local player's row has no infoFriend, so all battery and invite groups are left
		// untouched.
		if (infoFriend == null) {
			return;
		}

		if (infoFriend.isGameFriend) {
			NGUITools.SetActive(grpBatteryInvite.gameObject, false);
			NGUITools.SetActive(grpBatteryInvited.gameObject, false);
			// Sendable wins over waiting. Waiting needs notifications enabled; otherwise the
			// friend shows as blocked.
			if (infoFriend.batterySendable) {
				NGUITools.SetActive(grpBatteryBlocked.gameObject, false);
				NGUITools.SetActive(grpBatteryReady.gameObject, true);
				NGUITools.SetActive(grpBatteryWait.gameObject, false);
			} else if (infoFriend.enabledNotification) {
				NGUITools.SetActive(grpBatteryBlocked.gameObject, false);
				NGUITools.SetActive(grpBatteryReady.gameObject, false);
				NGUITools.SetActive(grpBatteryWait.gameObject, true);

				lblWaitTime.text	= TimeUtil.ConvertTime(infoFriend.batterySendRemain);

			} else {
				NGUITools.SetActive(grpBatteryBlocked.gameObject, true);
				NGUITools.SetActive(grpBatteryReady.gameObject, false);
				NGUITools.SetActive(grpBatteryWait.gameObject, false);
			}
		} else {
			NGUITools.SetActive(grpBatteryBlocked.gameObject, false);
			NGUITools.SetActive(grpBatteryReady.gameObject, false);
			NGUITools.SetActive(grpBatteryWait.gameObject, false);

			if (infoFriend.invited) {
				NGUITools.SetActive(grpBatteryInvite.gameObject, false);
				NGUITools.SetActive(grpBatteryInvited.gameObject, true);
			} else {
				NGUITools.SetActive(grpBatteryInvite.gameObject, true);
				NGUITools.SetActive(grpBatteryInvited.gameObject, false);
			}
		}
	}

	/// <summary>
	/// MonoBehaviour.Awake()
	/// </summary>
	void Awake()
	{
		// FindChild looks for CB_Select among the direct children only, and Set makes OnToggle the
		// toggle's only change handler.
		cb_Select	= transform.FindChild("CB_Select").GetComponent<UIToggle>();
		EventDelegate.Set(cb_Select.onChange, OnToggle);
	}

	void Update()
	{
		if (infoFriend != null && infoFriend.enabledNotification && !infoFriend.batterySendable) {
			// Rebuilt every frame from batterySendRemain, but only in the waiting state set in
			// UpdateProductState.
			lblWaitTime.text	= TimeUtil.ConvertTime(infoFriend.batterySendRemain);
		}
	}

	void OnToggle()
	{
		onToggle(info.pid, Select);
	}
}
