/*
 * Unregister-done notice that, once LazyStart runs, waits two seconds and then switches to the
 * title scene.
 */
using System.Collections;
using UnityEngine;

public class PanelUnregistDone : BasePanel 
{
	public override void LazyStart()
	{
		base.LazyStart();
		
		ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		StartCoroutine(ProcAutoClose_Internal());
	}

	private IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds(2.0f);
          
		SceneChanger.ChangeToTitle();
	}
}
