/*
 * A popup shown after a deletion is cancelled; it tweens itself closed two seconds after starting,
 * without waiting for input.
 */
using System.Collections;
using UnityEngine;

public class PanelLoginUnregistCancelDone : BasePanel
{
	public override void LazyStart()
	{
		base.LazyStart();
		this.ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		base.StartCoroutine(this.ProcAutoClose_Internal());
	}

	private IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds(2f);
		base.DestroyWithTween();
		yield break;
	}
}
