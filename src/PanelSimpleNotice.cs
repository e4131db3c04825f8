using UnityEngine;



/// <summary>
/// 확인 패널
/// </summary>
public class PanelSimpleNotice : BasePanel {
	// _Field:	필드
	// 닫기(취소) 버튼
	[SerializeField]	private UIButton btnClose;

	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		DestroyWithTween();
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		base.InitPanel();

		StartTweenDelay(
			delegate {
				// 필드 체크
				CheckField();

				// 버튼 이벤트 설정
				EventDelegate.Set(btnClose.onClick, OnClick_Close);
			}
		);
	}

	// _Private:	PFUNC
	// _Debug:	유효 체크
	/// <summary>
	/// 유효 체크
	/// </summary>
	private void CheckField() {
		// 필드 체크
		if(null == btnClose) {Debug.LogError("btnClose is null");}
	}

	// _Action:	Action function
	/// <summary>
	/// 닫기 버튼 눌렀을 때
	/// </summary>
	private void OnClick_Close() {
		Close();
	}
}
