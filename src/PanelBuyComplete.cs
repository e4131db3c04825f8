/*
 * Purchase-complete panel that plays its sound as the opening tweens start. It closes itself with
 * a tween 1.15 seconds after LazyStart.
 */
using UnityEngine;
using System.Collections;

public class PanelBuyComplete : BasePanel
{
	[SerializeField] private AudioSource openSfx;

	public UILabel lblMessage;

	public override void LazyStart()
	{
		base.LazyStart();
		
		ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		StartCoroutine(ProcAutoClose_Internal());
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();

		StartTweenDelay( () =>
		                {
			openSfx.Play();
		});
	}
	
	IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds( 1.15f );
		
		DestroyWithTween();	
	}
}
