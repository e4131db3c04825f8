/*
 * Animates a tutorial hand by swapping sprites forever: Ui_TutoHand1 for duration1 seconds, then
 * Ui_TutoHand2 for duration2, a 0.75 s cycle with the defaults.
 */
using UnityEngine;
using System.Collections;

public class UiAniTutorialHand : MonoBehaviour {

	public UISprite sprHand;

#region Member variables

	public float duration1 = 0.25f;
	public float duration2 = 0.5f;

#endregion

#region MonoBehaviour functions
	
	private void Start() {
		StartCoroutine(StartEffectLoop());
	}

#endregion

	IEnumerator StartEffectLoop()
	{
		while (true) { yield return DoTimerEffect(); }
	}

	IEnumerator DoTimerEffect()	{

		sprHand.spriteName = "Ui_TutoHand1";
		yield return new WaitForSeconds(duration1);

		sprHand.spriteName = "Ui_TutoHand2";
		yield return new WaitForSeconds(duration2);
	}
}
