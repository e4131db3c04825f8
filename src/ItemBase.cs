using UnityEngine;

/// <summary>
/// Base of the track pickups: when the player's car comes within reach (scaled by the car's
/// collider scale, drawn in by a magnet) the item is picked up and gives its effect.
/// </summary>
public abstract class ItemBase : MonoBehaviour
{
	public TYPE_ITEM itemType;
	public float radius = 0.45f;

	protected GameModeBase ctlGame;
	float colliderScale = 1f;
	bool picked;

	public void SetColliderScale(float _scale)
	{
		colliderScale = _scale;
	}

	// Ready to be picked where it was placed (items are also spawned from pools).
	public void InitShadows()
	{
		picked = false;
		if (ctlGame == null)
			ctlGame = FindObjectOfType<GameModeBase>();
	}

	void Update()
	{
		if (picked || Game.isPaused || !Game.isReady)
			return;
		if (ctlGame == null)
			ctlGame = FindObjectOfType<GameModeBase>();
		CarActor car = ctlGame != null ? ctlGame.ctlCar : null;
		if (car == null || !car.isReady || car.isDead)
			return;

		Vector3 d = car.pos - transform.position;
		d.y += car.bodyBounds.centerY;
		float reach = radius * colliderScale + car.bodyBounds.halfWidth;
		if (car.ctlParam.magnet > 0f && d.magnitude < 3f)
			transform.position = Vector3.Lerp(transform.position, car.pos, 8f * Game.deltaTime / d.magnitude);
		else if (d.magnitude > reach + 0.3f)
			return;

		picked = true;
		car.ctlLogger.AddPickable(transform.position);
		OnPick(car);
	}

	protected abstract void OnPick(CarActor _car);

	protected void Dispatch(CubieEventType _type)
	{
		G.ED.DispatchEvent(new EHitItemEvent { type = _type, itemType = itemType, pos = transform.position });
	}

	protected void Remove()
	{
		gameObject.Recycle();
	}
}
