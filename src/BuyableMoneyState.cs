/*
 * Money display whose buy button opens the shop popup matching its money type, coin or cube.
 */
using UnityEngine;

public class BuyableMoneyState : MoneyState {
	[SerializeField] private UIButton btnBuy;

	protected override void Init() {
		base.Init();

		EventDelegate.Set( btnBuy.onClick , OnClick_Buy );
	}

	private void OnClick_Buy() {
		TYPE_POPUP popup = TYPE_POPUP.none;


		switch ( moneyType ) {
			case TYPE_MONEY.coin:
				popup = TYPE_POPUP.coinShop;
				break;
			case TYPE_MONEY.cube:
				popup = TYPE_POPUP.cubeShop;
				break;
		}

		// When the button sits under a BasePanel, that panel's historyWithMe is passed to
		// OpenPopup; otherwise the popup opens without it.
		BasePanel panel = GetComponentInParent<BasePanel>();
		if ( null != panel ) {
			PopupControl.OpenPopup( popup , gameObject , panel.historyWithMe );
		} else {
			PopupControl.OpenPopup( popup , gameObject );
		}
	}
}
