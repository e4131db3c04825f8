/*
 * Shows when a dormant account last logged in and lets the player ask the server to lift the
 * dormancy. Init must run before any button is pressed, because it stores the account and the
 * callback that every exit path calls. onConfirm(true) is sent only after the server accepts and
 * the confirmation popup closes. Closing the panel or a failed request sends onConfirm(false).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelLoginSleep : BasePanel
{
	[SerializeField]
	private UIButton btnClose;

	[SerializeField]
	private UILabel lblTime;

	[SerializeField]
	private UIButton btnCancel;

	private DAccount account;

	private Action<bool> onConfirm;

	public override void Close()
	{
		this.onConfirm(false);
		base.DestroyWithTween();
	}

	protected override void InitPanel()
	{
		base.autoStartTween = false;
		EventDelegate.Set(this.btnClose.onClick, new EventDelegate.Callback(this.OnClick_Close));
		EventDelegate.Set(this.btnCancel.onClick, new EventDelegate.Callback(this.OnClick_Cancel));
		base.InitPanel();
	}

	public void Init(DAccount _account, Action<bool> _onConfirm)
	{
		this.account = _account;
		this.onConfirm = _onConfirm;
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// lastLogin is a Unix time in seconds (CHECK's log_t) added to the epoch. The result
		// stays in UTC, with no conversion to local time.
		this.lblTime.text = string.Format("{0:yyyy-MM-dd HH:mm}", dateTime.AddSeconds(this.account.lastLogin));
		base.StartTweenDelay(new Action(delegate
		{
		}));
	}

	private void OnClick_Close()
	{
		this.Close();
	}

	private void OnClick_Cancel()
	{
		this.ProcCancel(this.account.uid);
	}

	private void ProcCancel(int _uid)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		DRequestParam dRequestParam = new DRequestParam();
		dRequestParam.Add("aid", _uid);
		RequestUtil.Api("USER_SLEEP_CANCEL", dRequestParam.ToForm(), new Action<Dictionary<string, object>>(this.ProcCancel_Complete), new Action<TYPE_ERROR_MSG>(this.ProcCancel_Error));
	}

	private void ProcCancel_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[CUBIE::PanelLoginSleep] {0}:: {1}", "ProcCancel_Error", _type));
		PopupControl.ToggleMiniLoadingPopup(false);
		this.onConfirm(false);
		base.DestroyWithTween();
	}

	private void ProcCancel_Complete(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// This panel stays open under the confirmation popup; when that popup closes, success is
		// reported and this panel is destroyed.
		PopupControl.OpenPopup(TYPE_POPUP.loginSleepCancelDone, base.gameObject).OnClosePanel = new Action(this.ProcCancel_Done);
	}

	private void ProcCancel_Done()
	{
		this.onConfirm(true);
		base.DestroyWithTween();
	}
}
