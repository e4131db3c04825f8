using UnityEngine;

/// <summary>
/// Turn sign: a touch while the car is in its range turns the car (right, left, back, or to the
/// sign's own direction) at the sign; the result and score depend on how close the car was.
/// </summary>
public class SignTurn : SignBase
{
	public TYPE_TURN turn = TYPE_TURN.right;
	[System.NonSerialized]
	public int touchCount;

	// Score of a first touch by result (bad, normal, great).
	static readonly int[] SCORES = { 50, 100, 200 };

	public override bool isTouchSign
	{
		get { return true; }
	}

	public override bool NeedTouchGuide(int _dirIdx)
	{
		// No guide when the car already drives the way the sign points to.
		return !(turn == TYPE_TURN.absolute && transform.rotation.ToDirIndex() == _dirIdx);
	}

	public override void ClearActionState()
	{
		touchCount = 0;
	}

	public override void OnTouch(CarActionRecevier _car)
	{
		ACTION_RESULT result = Judge(_car);
		touchCount++;

		int score = touchCount == 1 ? SCORES[(int)result - 1] * (1 + _car.ctlParam.combo.count / 10) : 0;
		_car.OnSign_Turn(this, result, score, result == ACTION_RESULT.great);
	}
}
