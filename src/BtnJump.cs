using UnityEngine;

/// <summary>
/// The action button of the HUD ("BtnJump"): pressed, the car jumps (held, it holds a pause sign).
/// The tutorial can press it by code.
/// </summary>
public class BtnJump : MonoBehaviour
{
	GameModeBase ctlGame;
	bool pressed;

	public void Init(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
	}

	// NGUI press.
	void OnPress(bool _isDown)
	{
		FireAction(_isDown);
	}

	public void FireAction(bool _pressed)
	{
		pressed = _pressed;
		if (ctlGame != null && ctlGame.ctlCar != null)
			ctlGame.ctlCar.mgrAction.Press(_pressed);
	}

	// Lets go of the button (after a revive).
	public void Reset()
	{
		if (pressed)
			FireAction(false);
	}
}
