/*
 * Loading screen shown while a store operation runs. If the app comes back from a pause and 26
 * seconds pass with no pause, it opens a purchase error popup. Pressing OK there returns the game
 * to the title.
 */
using UnityEngine;
using System.Collections;

public class CommonLoadingStorePanel : BasePanel
{
	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
		
		BeforeLazyStart();
		SetActiveChildren();
		LazyStart();
	}

	// 애플리케이션 포즈가 될 경우
	void OnApplicationPause( bool _paused ) {
		if (_paused) {
			// The string-name form is used so this StopCoroutine can stop the coroutine started by
			// name below.
			StopCoroutine( "DoWaitStoreEvent" );
		} else {
			StartCoroutine( "DoWaitStoreEvent" );
		}
	}

	// 26초 대기
	IEnumerator DoWaitStoreEvent() {
		// The counter runs from 25 to 0, which is 26 one-second waits.
		int timeCount = 25;
		while (timeCount >= 0)	{
			timeCount--;
			yield return new WaitForSeconds( 1f );
		}
		PopupControl.OpenErrorPopup().SetType( TYPE_ERROR_MSG.purchase ).SetConfirmCallback( OnConfirm_Restart, true ).Init();
	}

	// 확인 시 호출, 게임을 처음부터 다시 시작함.
	private void OnConfirm_Restart( bool _yn ) {
		SceneChanger.ChangeToTitle();
	}
}
