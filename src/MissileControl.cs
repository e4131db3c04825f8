using UnityEngine;

/// <summary>
/// A homing missile of the car, pet or attack sign: it flies to its target (the boss, or the
/// nearest obstacle ahead) and hits it; the boss loses hp, an obstacle breaks.
/// </summary>
public class MissileControl : MonoBehaviour
{
	public float life = 4f;

	GameModeBase ctlGame;
	Transform target;
	float speed = 6f;

	public void Init(float _pivotY, float _speedOffset)
	{
		ctlGame = FindObjectOfType<GameModeBase>();
		speed = _speedOffset * 2f;
		Vector3 p = transform.position;
		p.y = _pivotY;
		transform.position = p;
		if (target == null)
		{
			Obstacle obs = ctlGame.mgrTrack.FindClosestObstacle(transform.position, 8f);
			if (obs != null)
				target = obs.transform;
		}
	}

	public void SetTarget(Transform _target)
	{
		target = _target;
	}

	void Update()
	{
		if (ctlGame == null || Game.isPaused)
			return;

		float step = speed * Game.deltaTime;
		life -= Game.deltaTime;
		if (target == null || !target.gameObject.activeInHierarchy)
		{
			transform.position += transform.forward * step;
			if (life <= 0f)
				Destroy(gameObject);
			return;
		}

		float dist = Vector3.Distance(transform.position, target.position);
		transform.position = Vector3.Lerp(transform.position, target.position, dist > 0f ? step / dist : 1f);
		if (dist - step > 0.3f && life > 0f)
			return;

		BossControl boss = target.GetComponent<BossControl>();
		if (boss != null)
			boss.Damage(1);
		Obstacle obs = target.GetComponent<Obstacle>();
		if (obs != null)
			obs.Shot();
		Destroy(gameObject);
	}
}
