using System.Collections;
using UnityEngine;

/// <summary>
/// A turret obstacle: once started (at race start or by a trigger sign) it fires its pooled
/// projectile along its facing every `interval` seconds; the projectiles are obstacles too.
/// </summary>
public class ObstacleControl : MonoBehaviour, IProjectileParent
{
	public GameObject projectile;
	public float interval = 3f;
	public float projectileSpeed = 3f;
	public float projectileLife = 4f;
	public int projectileLimit = 5;
	[System.NonSerialized]
	public bool autoStart = true;

	GameObject pooled;
	int spawned;
	bool started;

	public void InitPool(GameObject _prefab)
	{
		pooled = _prefab;
	}

	public void LazyStart()
	{
		if (started || pooled == null)
			return;
		started = true;
		StartCoroutine(Fire());
	}

	IEnumerator Fire()
	{
		GameModeBase ctlGame = FindObjectOfType<GameModeBase>();
		while (true)
		{
			yield return new CTSWaitForSeconds(interval);
			if (spawned >= projectileLimit)
				continue;

			GameObject go = pooled.Spawn();
			go.transform.position = transform.position + transform.forward * 0.5f;
			Obstacle obs = go.GetComponent<Obstacle>();
			if (obs == null) obs = go.AddComponent<Obstacle>();
			obs.Launch(transform.forward * projectileSpeed, projectileLife, this);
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
