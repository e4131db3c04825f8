/*
 * Lobby controller input: presses are ignored on release and while no popup is tracked.
 */
using UnityEngine;

public class LobbyInputManager : InputManager {
	protected override void OnPressBtn( bool _isDown ) {
		if ( !_isDown ) {
			return;
		}

		if ( popupInfoList.Count == 0 ) {

		} else {
			base.OnPressBtn( _isDown );
		}
	}

	protected override void OnOpenPopup( EUIEvent _e ) {
		base.OnOpenPopup( _e );
	}
}
