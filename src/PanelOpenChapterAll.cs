using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 전체 챕터 개방 UI
/// </summary>
public class PanelOpenChapterAll : BasePanel {
	// Init:	초기화 :: constructor --------------------------------
	// _Init:	#!내부호출 :: 초기화 --------------------------------

	// _Callback:	콜백
	// 서버 요청 :: OPEN CHAPTER ALL
	private void ProcdOpen() {
		// 로딩 중 팝업 표시
		PopupControl.ToggleMiniLoadingPopup(true);

		// 요청
		RequestUtil.Api("DEBUG_STAGE_OPEN",
			ProcdOpen_Complete, ProcdOpen_Error
		);
	}

	private void ProcdOpen_Error( TYPE_ERROR_MSG _type ) {
		// 로딩 중 팝업 제거
		PopupControl.ToggleMiniLoadingPopup(false);
	}

	private void ProcdOpen_Complete( Dictionary<string, object> _json ) {
		// 로딩 중 팝업 제거
		PopupControl.ToggleMiniLoadingPopup(false);

		// 이 패널을 닫기
		DestroyWithTween();
	}

	// _Action:	Action function
	public void OnClick_Open() {
		// 서버 요청
		ProcdOpen();
	}

	public void OnClick_Close() {
		DestroyWithTween();
	}
}
