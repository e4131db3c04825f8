using UnityEngine;

/// <summary>
/// Check point: passing it makes it the revive point; the last one touched shows as on.
/// </summary>
public class SignCheck : SignBase
{
	public GameObject on;

	public override void OnCarEnter(CarControl _car)
	{
		_car.OnEnterSignCheck(this);
	}

	public void Toggle(bool _on)
	{
		if (on != null)
			on.SetActive(_on);
	}
}
