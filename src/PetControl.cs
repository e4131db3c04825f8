/*
 * Keeps a pet a set distance behind its owner car. Init stores the owner and snaps the pet into
 * place, and each late frame the pet eases toward that point and turns to face along its approach.
 */
using UnityEngine;

/// <summary>
/// The pet that runs behind its car.
/// </summary>
public class PetControl : MonoBehaviour
{
	public float distance = 0.7f;
	[System.NonSerialized]
	public Transform compTransform;

	CarControl owner;

	void Awake()
	{
		compTransform = transform;
	}

	public void Init(CarActor _owner, bool _isGhost)
	{
		owner = _owner;
		Reset();
	}

	// At once behind the car.
	public void Reset()
	{
		if (owner == null)
			return;
		compTransform.position = Target();
		compTransform.rotation = owner.compTransform.rotation;
	}

	Vector3 Target()
	{
		return owner.compTransform.position - owner.compTransform.forward * distance;
	}

	void LateUpdate()
	{
		if (owner == null || Game.isPaused || !owner.isReady)
			return;
		Vector3 to = Target();
		// The factor 10×deltaTime, clamped to 1, closes about a sixth of the gap per frame at 60
		// fps (10/60 ≈ 0.17), and snaps straight to the target on a frame of 0.1 s or longer.
		compTransform.position = Vector3.Lerp(compTransform.position, to, Mathf.Clamp01(10f * Game.deltaTime));
		Vector3 d = to - compTransform.position;
		// Flattening the gap keeps the pet upright and turning only on its yaw; once it is nearly
		// there, it copies the car's rotation instead.
		d.y = 0f;
		compTransform.rotation = d.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(d) : owner.compTransform.rotation;
	}
}
