using UnityEngine;
using System;



/// <summary>
/// 큐브 부족 메시지
/// </summary>
public class PanelNeedCube : BasePanel {
	// Callback:	기능별 콜백
	/// <summary>
	/// 구매 하였을 때
	/// </summary>
	public Action onPurchase = delegate{};

	/// <summary>
	/// 닫기 버튼을 눌렀을 때
	/// </summary>
	public Action onClickClose = delegate{};

	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		DestroyWithTween();
	}

	// Action:	An event-triggered method for BtnBuy
	public void OnClickBuy() {
		DestroyWithoutTween();

		PanelShopCube panel = PopupControl.OpenPopup( TYPE_POPUP.cubeShop, owner, history ) as PanelShopCube;
		panel.onPurchase = this.onPurchase;
	}

	// Action:	An event-triggered method for Btn
	public void OnClickClose() {
		Close();

		onClickClose();
	}
}
