using UnityEngine;



/// <summary>
/// 블랙젬 구매 확인창
/// </summary>
public class PanelNeedBlackGem : PanelConfirmBase {
	// Init:	초기화 :: constructor --------------------------------
	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		base.InitPanel();
		Init();
	}
}
