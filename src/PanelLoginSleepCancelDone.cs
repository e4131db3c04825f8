/*
 * A confirmation popup that tweens itself closed two seconds after it starts, with no input
 * needed.
 */
using System.Collections;
using UnityEngine;

public class PanelLoginSleepCancelDone : BasePanel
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
