/*
 * Plays a looping loading animation that lights the given widgets one at a time. All widgets are
 * hidden at Start. After delay, each widget in turn is shown for frameDuration and then hidden, in
 * order, until the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class UiCommonLoading : MonoBehaviour
{
		[SerializeField]
		private UIWidget[] widAnis;
		private Coroutine	effectAniPlayer;
		[SerializeField]
		private float delay = 1f; // unit : second
		[SerializeField]
		private float frameDuration = 0.2f; // unit : second
		
		void Start()
		{
				int i = 0;
				for(i=0; i<widAnis.Length; i++)
				{
						NGUITools.SetActive( widAnis[i].gameObject, false );
				}
				effectAniPlayer = StartCoroutine( StartEffectAni() );
		}
		
		IEnumerator StartEffectAni()
		{
				yield return new WaitForSeconds(delay);
				while(true)
				{
						yield return DoTimerEffect();
				}
		}
		
		IEnumerator DoTimerEffect()
		{
						int i;
						// One pass lasts widAnis.Length times frameDuration, so 4 widgets at 0.2 s
						// take 0.8 s.
						for(i=0; i<widAnis.Length; i ++)
						{
								NGUITools.SetActive( widAnis[i].gameObject, true );
								yield return new WaitForSeconds(frameDuration);
								NGUITools.SetActive( widAnis[i].gameObject, false );
						}
		}
		
		private void OnDestroy()
		{
				if( null != effectAniPlayer )
				{
						StopCoroutine( effectAniPlayer );
				}
		}
}
