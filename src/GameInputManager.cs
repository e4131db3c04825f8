/*
 * Game-screen controller input: with exactly one popup open, swipes do nothing, the target is the
 * BtnJump control, and presses and releases are sent as OnPress.
 */
using UnityEngine;
public class GameInputManager : InputManager {
	protected override void OnSwipe_Left( ) {
		if ( popupInfoList.Count == 1 ) {
			return;
		}
		base.OnSwipe_Left();
	}

	protected override void OnSwipe_Right( ) {
		if ( popupInfoList.Count == 1 ) {
			return;
		}
		base.OnSwipe_Right();
	}

	protected override void OnPressBtn( bool _isDown ) {
		if ( popupInfoList.Count == 1 ) {
			inputTarget.SendMessage( "OnPress" , _isDown , SendMessageOptions.DontRequireReceiver );
		} else {
			inputTarget.SendMessage( "OnClick" , SendMessageOptions.DontRequireReceiver );
		}
	}

	protected override void UpdateInputTarget() {
		if ( popupInfoList.Count == 1 ) {
			var popupInfo = popupInfoList[ 0 ];
			inputTarget = popupInfo.controlList.Find( e => e.name == "BtnJump" ).gameObject;
			UpdateSelectMark();
		} else {
			base.UpdateInputTarget();
		}
	}
}
