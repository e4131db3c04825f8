/*
 * Waits for animCounter to finish playing, then sets isEnd and destroys this object. The first
 * yield gives the animation a frame to start before isPlaying is polled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UiStartCounter : MonoBehaviour {

#region Inspector Variables

	public Animation animCounter;
	public bool isEnd;

#endregion

#region MonoBehaviour functions

	private void Start () {

		StartCoroutine(WaitForAnimation(animCounter));
	}

#endregion

#region private functions

	private IEnumerator WaitForAnimation (Animation animation) {

		yield return null;
		
		while (animation.isPlaying)
			yield return null;

		isEnd = true;
		Destroy(gameObject);
	}

#endregion
}
