/*
 * Counts down the time left before a pending-deletion account is removed and lets the player ask
 * the server to cancel the deletion. Once the opening tween finishes, Update redraws the day and
 * hh:mm:ss labels every frame. When the count reaches zero, the panel reports false and closes
 * without a tween. Cancelling reports true only after the server accepts and the confirmation
 * popup closes; closing or a failed request reports false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelLoginUnregist : BasePanel
{
	[SerializeField]
	private UIButton btnClose;

	[SerializeField]
	private UILabel lblDay;

	[SerializeField]
	private UILabel lblTime;

	[SerializeField]
	private UIButton btnCancel;

	private DAccount account;

	private Action<bool> onConfirm;

	/// <summary>
	/// Cleared when the countdown ends so that onConfirm fires only once while the panel is being
	/// destroyed.
	/// </summary>
	private bool isReady = true;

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
		base.StartTweenDelay(new Action(delegate
		{
		}));
	}

	private void Update()
	{
		if (!this.isTweenCompleted)
		{
			return;
		}
		if (!this.isReady)
		{
			return;
		}
		// Seconds left are expire minus the realtime seconds elapsed since updated, rounded and
		// clamped at zero. An expire of zero counts as already expired.
		int num = (this.account.expire != 0) ? Mathf.Max(0, Mathf.RoundToInt(this.account.expire - (Time.realtimeSinceStartup - this.account.updated))) : 0;
		if (num <= 0)
		{
			this.isReady = false;
			this.onConfirm(false);
			base.DestroyWithoutTween();
			return;
		}
		// Example: 90061 seconds gives 1 day and leaves 3661, shown as 01:01:01. Integer division
		// already floors, so FloorToInt does not change the value.
		int num2 = Mathf.FloorToInt((float)(num / 86400));
		num -= num2 * 86400;
		int num3 = Mathf.FloorToInt((float)(num / 60 / 60));
		int num4 = Mathf.FloorToInt((float)(num / 60 % 60));
		int num5 = Mathf.FloorToInt((float)(num % 60));
		this.lblDay.text = num2.ToString();
		this.lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", num3, num4, num5);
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
		RequestUtil.Api("USER_UNREG_CANCEL", dRequestParam.ToForm(), new Action<Dictionary<string, object>>(this.ProcCancel_Complete), new Action<TYPE_ERROR_MSG>(this.ProcCancel_Error));
	}

	private void ProcCancel_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[CUBIE::PanelLoginUnregist] {0}:: {1}", "ProcCancel_Error", _type));
		PopupControl.ToggleMiniLoadingPopup(false);
		this.onConfirm(false);
		base.DestroyWithTween();
	}

	private void ProcCancel_Complete(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		PopupControl.OpenPopup(TYPE_POPUP.loginUnregistCancelDone, base.gameObject).OnClosePanel = new Action(this.ProcCancel_Done);
	}

	private void ProcCancel_Done()
	{
		this.onConfirm(true);
		base.DestroyWithTween();
	}
}
