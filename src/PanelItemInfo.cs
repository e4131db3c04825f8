using UnityEngine;



/// <summary>
/// 아이템 정보 UI
/// </summary>
public class PanelItemInfo : BasePanel {
	// _Field:	필드
	// 아이템 정보 확인 UI 목록
	[SerializeField]	private ItemInfo itemInfo;

	// 닫기 버튼
	[SerializeField]	private UIButton btnClose;

	// Init:	초기화 :: constructor --------------------------------
	// 닫기
	public override void Close() {
		DestroyWithTween();
	}


	// _Init:	#!내부호출 :: 초기화 --------------------------------
	/// <summary>
	/// 아이템 정보 확인 UI 초기화
	/// </summary>
	public void Init( TYPE_REWARD _rewardType ) {
		StartTweenDelay( () => {
			DReward rewardItem = new DReward(
				_rewardType,
				0,
				0
			);

			itemInfo.Init(rewardItem);
		});
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		EventDelegate.Set(btnClose.onClick, this.Close );

		base.InitPanel();
	}
}
