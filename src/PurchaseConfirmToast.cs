/*
 * Slides a confirmation toast in, holds it for closeDelay seconds, then slides it back out with
 * the same TweenPosition. The tween's onFinished fires after both directions, and delayEnd tells
 * them apart so only the first finish starts the close timer.
 */
using UnityEngine;
using System.Collections;





public class PurchaseConfirmToast : MonoBehaviour
{
	#region Inspector Variables


	[SerializeField]
	private TweenPosition tweenPos;
	[SerializeField]
	private float closeDelay = 2.0f;



	#endregion








	#region Member Variables


	private bool delayEnd = false;




	#endregion


	#region Public Functions





	public void Init()
	{
		tweenPos.enabled = true;
		tweenPos.PlayForward();
	}





	#endregion


	#region MonoBehaviour functions




	private void Awake()
	{
		// Disabled at wake so the tween stays idle until Init plays it.
		tweenPos.enabled = false;

		EventDelegate.Set(tweenPos.onFinished, OnFinishTweenPos);
	}


	#endregion








	#region private Functions





	private IEnumerator CloseDelay()
	{
		yield return new WaitForSeconds(closeDelay);

		delayEnd = true;
		tweenPos.PlayReverse();
	}


	#endregion








	#region Event Listener





	private void OnFinishTweenPos()
	{
		if (false == delayEnd)
		{
			StartCoroutine(CloseDelay());
		}
	}




	#endregion
}
