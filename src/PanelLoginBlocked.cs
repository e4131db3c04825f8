/*
 * Counts down an account's remaining block time as days plus hh:mm:ss and reports the outcome
 * through the callback given to Init. Closing, or the count reaching zero, reports false. The
 * cancel action posts USER_UNREG_CANCEL with the account uid, reports whether it succeeded and
 * then removes the panel.
 */
using System;
using UnityEngine;
using System.Linq;

public class PanelLoginBlocked : BasePanel
{
	public UILabel lblDay;
	public UILabel lblTime;

	private DAccount account;
	private Action<bool> onConfirm;

	public override void Close()
	{
		onConfirm(false);
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
	}

	public void Init(DAccount _account, Action<bool> _onConfirm)
	{
		account = _account;
		onConfirm = _onConfirm;

		StartTweenDelay(() => {
		});
	}

	private void Update()
	{
		if (!isTweenCompleted) {
			return;
		}

		// Remaining seconds are expire minus the Time.time elapsed since updated, rounded and
		// clamped at zero, and an expire of 0 ends the block at once. Example: 90061 s left gives
		// dd 1, leaves 3661, then hh 1, mm 61 % 60 = 1 and ss 1, shown as 1 and 01:01:01.
		var sec = (this.account.expire == 0) ? 0 : Mathf.Max(0, Mathf.RoundToInt((float)this.account.expire - (Time.time - this.account.updated)));
		//남은 정지시간이 0 이면
		if (sec <= 0) {
			//닫기
			onConfirm(false);
			DestroyWithoutTween();
			return;
		}

		var dd = Mathf.FloorToInt(sec/(60 * 60 * 24));
		sec -= dd * 60 * 60 * 24;
		
		var hh = Mathf.FloorToInt(sec/(60 * 60));
		var mm = Mathf.FloorToInt((sec/60) % 60);
		var ss = Mathf.FloorToInt(sec % 60);

		this.lblDay.text = dd.ToString();
		this.lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", hh, mm, ss);
	}

	public void OnClick_Close()
	{
		Close();
	}

	public void OnClick_Cancel()
	{
		ProcRestore();
	}

	private void ProcRestore()
	{
		DRequestParam dRequestParam = new DRequestParam();
		dRequestParam.Add("aid", this.account.uid);
		RequestUtil.Api("USER_UNREG_CANCEL", dRequestParam.ToForm(), (_json) => ProcRestore_Complete(true), (_type) => ProcRestore_Complete(false));
	}

	private void ProcRestore_Complete(bool _success)
	{
		this.onConfirm(_success);
		DestroyWithTween();
	}
}
