using UnityEngine;



/// <summary>
/// 광고 시청 보상 UI
/// </summary>
public class PanelWatchAdResult : BasePanel {
	// Field:	필드
	public UILabel lblAmount;

	// Init:	초기화 :: constructor --------------------------------
	/// <summary>
	/// Raises the init panel event.
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;
		base.InitPanel();
	}

	// _Init:	#!내부호출 :: 초기화 --------------------------------
	public void Init( int _amount ) {
		StartTweenDelay(
			delegate {
				lblAmount.text = string.Format("+ {0}", _amount);
			}
		);
	}

	// _Action:	Action function
	/// <summary>
	/// 닫기 버튼 눌렀을 때
	/// </summary>
	public void OnClick_Close() {
		DestroyWithTween();
	}
}
