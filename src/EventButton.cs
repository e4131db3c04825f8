/*
 * Shows the event button only if G.EVENT.isOpened is true when Init runs. While the button is
 * enabled, a coroutine polls G.EVENT.hasCache once a second and shows or hides the new-notice
 * marker to match. Clicking the button opens the events popup. OnEnable restarts the poller and
 * OnDisable stops it.
 */
using UnityEngine;
using System.Collections;

public class EventButton : MonoBehaviour {
	[SerializeField] private UIButton btn = null;
	[SerializeField] private GameObject newNotice = null;

	private bool				hasCache						= false;
	private bool				isEventOpen						= false;

	private Coroutine			newNoticeChecker;

	public void Init() {
		isEventOpen = G.EVENT.isOpened;
		newNotice.SetActive(G.EVENT.hasCache);

		if(isEventOpen == true) {
			btn.gameObject.SetActive(true);

			newNoticeChecker = StartCoroutine(CheckNewMessage());
		} else {
			btn.gameObject.SetActive(false);
		}
	}

	private void Awake() {
		EventDelegate.Set(btn.onClick, OnClickBtn);
	}

	private void OnEnable() {
		// Stops any running poller first, so re-enabling never leaves two coroutines polling at
		// once.
		if(newNoticeChecker != null) { StopCoroutine(newNoticeChecker); }

		if(isEventOpen == true) {
			newNoticeChecker = StartCoroutine(CheckNewMessage());
		}
	}

	private void OnDisable() {
		if(newNoticeChecker != null) {
			StopCoroutine(newNoticeChecker);

			newNoticeChecker = null;
		}
	}

	private IEnumerator CheckNewMessage() {
		while(true) {
			SetNewMsgNum();

			yield return new WaitForSeconds(1f);
		}
	}

	private void SetNewMsgNum() {
		// Compares against the last value seen by the poller, so newNotice is only touched when
		// hasCache has changed.
		if(hasCache == G.EVENT.hasCache) { return; }

		hasCache = G.EVENT.hasCache;

		if(hasCache == true) {
			newNotice.SetActive(true);
		} else {
			newNotice.SetActive(false);
		}
	}

	private void OnClickBtn() {
		PanelEvent panel = PopupControl.OpenPopup(TYPE_POPUP.events) as PanelEvent;
		panel.Init(false);
	}
}
