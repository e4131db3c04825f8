/*
 * Shows a quest reward once the open tween runs. On close, car and pet rewards first open their
 * card-pack result popup with the reward's extra data, and this panel is destroyed only after that
 * popup closes.
 */
using UnityEngine;

public class PanelRewardQuest : BasePanel {
	public WidReward widReward;

	private DReward info;

	protected override void InitPanel() {
		autoStartTween = false;
		
		base.InitPanel();
	}

	public void Init( DReward _info ) {
		StartTweenDelay( () => {
			info = _info;
			widReward.Init( info );
		} );
	}

	// event handler
	public void OnClick_Close() {
		ProcGetGatcha();
	}

	// procedure
	private void ProcGetGatcha() {
		BasePanel panel = null;
		
		if( info.type == TYPE_REWARD.car || info.type == TYPE_REWARD.carGatcha ) {
			panel = PopupControl.OpenPopup( TYPE_POPUP.carCardpackResult, gameObject );
			panel.OnClosePanel = ProcGetGatcha_Close;
			(panel as PanelResultCardpackCar).Init( new System.Collections.Generic.List<object> { info.ext } );
			
		} else if( info.type == TYPE_REWARD.pet || info.type == TYPE_REWARD.petGatcha ) {
			panel = PopupControl.OpenPopup( TYPE_POPUP.petCardpackResult, gameObject );
			panel.OnClosePanel = ProcGetGatcha_Close;
			(panel as PanelResultCardpackPet).Init( new System.Collections.Generic.List<object> { info.ext } );
		} else {
			// Any other reward type needs no result popup, so the panel closes at once.
			ProcGetGatcha_Close();
		}
	}
	
	private void ProcGetGatcha_Close() {
		DestroyWithoutTween();
	}
}
