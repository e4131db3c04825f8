/*
 * Keeps the reward popup's close button hidden and the screen blocked until every UITweener on
 * rewardTweener has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelRewardConfirmWithTween : PanelRewardConfirmBase
{
	#region Serialize Fields
	[SerializeField] private		GameObject			rewardTweener			= null;
	#endregion

	#region Private Variables
	private		List<UITweener>		rewardTweenList			= null;
	private		int					remainingTweenCount		= 0;
	#endregion

	#region Overrides
	protected override void InitPanel()
	{
		base.InitPanel();
		InitRewardTweenList();
	}
	#endregion

	protected void StopRewardTweens()
	{
		// Uses the list built in InitPanel, so it must not be called before that.
		for (int i = 0, end = rewardTweenList.Count; i < end; ++i)
		{
			rewardTweenList[i].enabled = false;
		}
	}

	private void InitRewardTweenList()
	{
		rewardTweenList = new List<UITweener>(rewardTweener.GetComponents<UITweener>());
		// With no tweens, the close button is left as is and no block popup opens.
		if (rewardTweenList.Count == 0) { return; }

		// Tween 종료 콜백 구독
		remainingTweenCount = rewardTweenList.Count;
		for (int i = 0, end = rewardTweenList.Count; i < end; ++i)
		{
			rewardTweenList[i].SetOnFinished(OnEnd_RewardTween);
		}

		HideCloseButton();
	}

	// 보상 애니메이션 종료시 호출되는 이벤트
	private void OnEnd_RewardTween()
	{
		if (remainingTweenCount <= 0) { return; }
		// Counts down once per finished tween: with three tweens, the third finish reaches 0 and
		// shows the close button, and later finishes are ignored by the check above.
		if (--remainingTweenCount > 0) { return; }
		ShowCloseButton();
	}

	private void ShowCloseButton()
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, true);
	}

	private void HideCloseButton()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, false);
	}
}
