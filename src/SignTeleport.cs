using UnityEngine;

/// <summary>
/// Warp sign: a car entering it is sent to the exit (another record's place and direction).
/// </summary>
public class SignTeleport : SignBase
{
	[System.NonSerialized]
	public Transform exit;

	public override void OnCarEnter(CarControl _car)
	{
		// Not again on the sign a warp just put the car on.
		CarActionRecevier car = _car as CarActionRecevier;
		if (exit != null && car != null && (car.ctlParam.teleport.exitPos - pos).sqrMagnitude > 0.01f)
			car.OnSign_Teleport(this);
	}
}
