/*
 * Waits two seconds in a coroutine once LazyStart runs, then destroys the panel with its tween.
 */
using UnityEngine;
using System.Collections;

public class PanelLoginBlockedDone : BasePanel
{
	public override void LazyStart()
	{
		base.LazyStart();
		this.ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		StartCoroutine(this.ProcAutoClose_Internal());
	}

	private IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds(2.0f);
		this.DestroyWithTween();
	}
}
