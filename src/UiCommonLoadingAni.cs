/*
 * Plays the loading label and spinner tweens forward each time the object is enabled; the
 * UITweener components are fetched once in Awake, which runs before the first OnEnable.
 */
using UnityEngine;

public class UiCommonLoadingAni : MonoBehaviour {

#region Inspector variables

	[SerializeField]
	private GameObject lblLoading;
	[SerializeField]
	private GameObject sprLoading;

#endregion

#region Member variables

	private UITweener tweenLbl;
	private UITweener tweenSpr;

#endregion

#region MonoBehaviour functions

	private void Awake() {

		tweenLbl = lblLoading.gameObject.GetComponent<UITweener>();
		tweenSpr = sprLoading.gameObject.GetComponent<UITweener>();
	}

	private void OnEnable() {

		tweenLbl.PlayForward();
		tweenSpr.PlayForward();
	}

#endregion
}
