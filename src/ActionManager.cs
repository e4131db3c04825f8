using UnityEngine;

/// <summary>
/// The player's input in the race: a touch on the screen acts on the touch sign the car is in range
/// of (a turn), the action button jumps (held, it also holds a pause sign).
/// </summary>
public class ActionManager
{
	CarActionRecevier car;
	bool pressed;

	public ActionManager(CarControl _car)
	{
		car = _car as CarActionRecevier;
	}

	bool canAct
	{
		get { return car != null && car.controlable && !car.isDead && car.isReady && !Game.isPaused && Game.isReady; }
	}

	public void Check()
	{
		if (!canAct)
			return;
		if (Input.GetMouseButtonDown(0) && Game.triggeredSign != null)
			Game.triggeredSign.OnTouch(car);
	}

	// The action button (BtnJump) went down or up.
	public void Press(bool _pressed)
	{
		bool down = _pressed && !pressed;
		pressed = _pressed;
		if (car == null)
			return;
		car.signHoldPressed = _pressed;
		if (down && canAct)
			car.Jump();
	}

	public void Clear()
	{
		pressed = false;
		if (car != null)
			car.signHoldPressed = false;
	}
}
