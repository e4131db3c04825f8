using UnityEngine;

/// <summary>
/// Goal gate: the car gives up control when it enters and ends the lap when it leaves.
/// slotCamPos is where the camera looks at the goal's slot show.
/// </summary>
public class SignEnd : SignBase
{
	public CubiDoor door;
	public Transform slotCamPos;

	public override void OnCarEnter(CarControl _car)
	{
		_car.OnEnterSignEnd(this);
	}

	public override void OnCarExit(CarControl _car)
	{
		_car.OnExitSignEnd(this);
	}

	// Waiting loop of the gate once it is the goal.
	public void PlayAni_Wait()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play("Wait");
	}

	// A goal made from the start sign is squared to the road grid like the start.
	public void UpdateDirection()
	{
		transform.rotation = Constants.ROTATIONS[transform.rotation.ToDirIndex()];
	}
}
