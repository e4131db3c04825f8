using UnityEngine;

/// <summary>
/// Attack sign of the boss stage: passing it fires a missile at the boss per combo (from the pivot if set).
/// </summary>
public class SignAttack : SignBase
{
	public Transform pivot;

	public override void OnCarEnter(CarControl _car)
	{
		CarActionRecevier car = _car as CarActionRecevier;
		if (car != null && car.ctlGame.mgrTrack.bossControlList.Count > 0)
			car.OnSign_Attack(this);
	}
}
