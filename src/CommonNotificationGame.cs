/*
 * Notification panel that starts itself through StartTweenDelay, setting its text just before the
 * tweens play. It closes itself with reversed tweens waitDuration seconds after LazyStart, or when
 * clicked.
 */
using UnityEngine;
using System.Collections;

public class CommonNotificationGame : BasePanel
{
	public UILabel lblMessage;

	float waitDuration;

	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
	}

	public void Init(string _msg, float _waitDuration = 2f)
	{
		waitDuration = _waitDuration;
		
		StartTweenDelay(() =>
		                {
			lblMessage.text = _msg;
		});
	}

	public override void LazyStart()
	{
		base.LazyStart();
		ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		StartCoroutine(ProcAutoClose_Internal());
	}
	
	IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds( waitDuration );
		
		DestroyWithTween();
	}

	public void OnClickClose()
	{
		DestroyWithTween();
	}
}
