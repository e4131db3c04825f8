using System.Collections;
using UnityEngine;

/// <summary>
/// The boss of a boss stage: it makes its entrance, turns to face the car and, once the race is on,
/// throws pooled projectiles at the car from its spawn targets. Attacks take its hp; at 0 the
/// finishing attack starts and the stage is won.
/// </summary>
public class BossControl : MonoBehaviour, IProjectileParent
{
	public int hp = 10;
	public GameObject projectile;
	// Projectiles alive at once (0: 20).
	public int projectileLimit;
	public float interval = 2.5f;
	public float projectileSpeed = 4f;
	public float introTime = 1.5f;
	[System.NonSerialized]
	public bool isEntered;

	GameObject pooled;
	int spawned;
	bool started;

	public void InitPool(GameObject _prefab)
	{
		pooled = _prefab;
	}

	public void StartIntro()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play("Intro");
		StartCoroutine(Intro());
	}

	IEnumerator Intro()
	{
		yield return new WaitForSeconds(introTime);
		isEntered = true;
	}

	public void LazyStart()
	{
		if (started)
			return;
		started = true;
		if (pooled != null)
			StartCoroutine(Fire());
	}

	public void RotateTo(Vector3 _carPos)
	{
		Vector3 d = _carPos - transform.position;
		d.y = 0f;
		if (d.sqrMagnitude > 0.01f)
			transform.rotation = Quaternion.LookRotation(d);
	}

	// An attack of the car; the last one starts the finishing attack.
	public void Damage(int _amount)
	{
		if (hp <= 0)
			return;
		hp = Mathf.Max(0, hp - _amount);
		if (hp == 0)
			G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.START_FINISH_ATTACK_TO_BOSS, pos = transform.position });
	}

	IEnumerator Fire()
	{
		GameModeBase ctlGame = FindObjectOfType<GameModeBase>();
		ObstacleSpawnTargets spawnTargets = GetComponent<ObstacleSpawnTargets>();
		int shot = 0;
		while (hp > 0)
		{
			yield return new CTSWaitForSeconds(interval);
			if (hp <= 0 || ctlGame.ctlCar == null || spawned >= (projectileLimit > 0 ? projectileLimit : 20))
				continue;

			Vector3 from = transform.position;
			if (spawnTargets != null && spawnTargets.targets.Length > 0)
				from = spawnTargets.targets[shot++ % spawnTargets.targets.Length].position;

			Vector3 to = ctlGame.ctlCar.pos - from;
			to.y = 0f;
			GameObject go = pooled.Spawn();
			go.transform.position = from;
			Obstacle obs = go.GetComponent<Obstacle>();
			if (obs == null) obs = go.AddComponent<Obstacle>();
			obs.Launch(to.normalized * projectileSpeed, to.magnitude / projectileSpeed + 1f, this);
			ctlGame.mgrTrack.AddObsTarget(obs);
		}
	}

	public void IncrSpawnCount()
	{
		spawned++;
	}

	public void DecrSpawnCount()
	{
		spawned--;
	}
}
