using UnityEngine;

/// <summary>
/// Attack sign with an exit: the car hits the boss and lands at the exit (or stays at the sign).
/// </summary>
public class SignAttack2 : SignBase
{
	[System.NonSerialized]
	public Transform exit;

	public override void OnCarEnter(CarControl _car)
	{
		CarActionRecevier car = _car as CarActionRecevier;
		if (car != null && car.ctlGame.mgrTrack.bossControlList.Count > 0)
			car.OnSign_Attack2(this);
	}
}
