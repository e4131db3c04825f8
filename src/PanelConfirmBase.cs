using UnityEngine;

/// <summary>
/// 확인 패널
/// </summary>
public class PanelConfirmBase : BasePanel {
	//_BEGIN_FIELD_ NE(GenUIf Unity) :: Unity variables
	// 닫기(취소) 버튼
	[SerializeField]	private UIButton btnClose;

	// 확인 대화상자의 타이틀 레이블
	[SerializeField]	private UILabel lbTitle;

	// 확인 대화상자의 메시지 레이블
	[SerializeField]	protected UILabel lbDesc;

	//_END_FIELD_ :: Unity variables
	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		OnBeforeClosing();
		DestroyWithTween();
	}


	// _Init:	#!내부호출 :: 초기화 --------------------------------
	/// <summary>
	/// 확인 패널을 초기화 합니다.
	/// </summary>
	public void Init() {
		Init("NT", "NT");
	}

	/// <summary>
	/// 확인 패널을 초기화 합니다.
	/// </summary>
	/// <param name="_title">Title.</param>
	public void InitWithTitle( string _title ) {
		Init(_title, "NT");
	}

	/// <summary>
	/// 확인 패널을 초기화 합니다.
	/// </summary>
	/// <param name="_desc">Desc.</param>
	public void InitWithDesc( string _desc ) {
		Init("NT", _desc);
	}

	/// <summary>
	/// 확인 패널을 초기화 합니다.
	/// </summary>
	/// <param name="_title">Title.</param>
	/// <param name="_desc">Desc.</param>
	public void Init( string _title, string _desc ) {
		StartTweenDelay(
			delegate {
				if("NT" != _title) {lbTitle.text = _title;}
				if("NT" != _desc) {lbDesc.text = _desc;}
			}
		);
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		// 필드 체크
		CheckField();

		// 버튼 이벤트 설정
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		base.InitPanel();
	}

	// _Private:	PFUNC

	/// <summary>
	/// 확인창 이 닫힐 때
	/// </summary>
	protected virtual void OnBeforeClosing() {
	}

	// _Debug:	유효 체크
	/// <summary>
	/// 유효 체크
	/// </summary>
	private void CheckField() {
		// 필드 체크
		if(null == btnClose) {Debug.LogError("btnClose is null");}
	}

	// _UI:	UI 조작
	/// <summary>
	/// 타이틀 설정
	/// </summary>
	/// <param name="_title">Title.</param>
	private void SetTitle( string _title ) {
		lbTitle.text = _title;
	}

	/// <summary>
	/// 메세지 설정
	/// </summary>
	/// <param name="_desc">Desc.</param>
	private void SetDesc( string _desc ) {
		lbDesc.text = _desc;
	}

	// _Action:	Action function
	/// <summary>
	/// 닫기 버튼 눌렀을 때
	/// </summary>
	private void OnClick_Close() {
		Close();
	}
}
