using UnityEngine;

/// <summary>
/// Warp sign: a car entering it is sent to the exit (another sign's place and direction).
/// </summary>
public class SignTeleport : SignBase
{
	[System.NonSerialized]
	public Transform exit;

	public override void OnCarEnter(CarControl _car)
	{
		CarActionRecevier car = _car as CarActionRecevier;
		if (exit != null && car != null)
			car.OnSign_Teleport(this);
	}
}
