using UnityEngine;

/// <summary>
/// The gate on the start and goal signs. Opening the start gate lets the car appear in it (sync);
/// until the race starts the car and pet are held at the gate. The goal gate plays its slot show on a clear.
/// </summary>
public class CubiDoor : MonoBehaviour
{
	// Length of the start animation.
	public float delay = 1f;
	[System.NonSerialized]
	public bool sync;

	public void PlayAnimation_Start()
	{
		Play("Start");
		sync = true;
	}

	public void PlayAnimation_Slot()
	{
		Play("Slot");
	}

	// Holds the car in the gate, facing the way out, with the pet behind it.
	public void SyncPosition(Transform _car, Transform _pet)
	{
		Transform sign = transform.parent != null ? transform.parent : transform;
		_car.position = sign.position;
		_car.rotation = Constants.ROTATIONS[sign.rotation.ToDirIndex()];
		if (_pet != null)
		{
			_pet.position = _car.position - _car.forward * 0.6f;
			_pet.rotation = _car.rotation;
		}
	}

	void Play(string _clip)
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play(_clip);
	}
}
