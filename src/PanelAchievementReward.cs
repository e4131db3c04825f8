using UnityEngine;



/// <summary>
/// 업적 보상 획득 확인창
/// </summary>
public class PanelAchievementReward : PanelRewardConfirmBase {
	public void Init( DQuest _achievementInfo ) {
		// 버튼, 모델, 레이블, 아이콘
		Init(
			_achievementInfo.reward
		);
	}
}
