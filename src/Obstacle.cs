using System;
using UnityEngine;

/// <summary>
/// An obstacle on the track. The player's car running into it takes damage and a moment of
/// shield (obstacles pass it by meanwhile); an unbeatable car (fever, shield, giant) knocks it away. Once
/// started it may move along its WaypointPath, chase the car (ObstacleMovingFollow), drive along
/// the road as an NPC steered by NPC signs, or fly as a projectile. Bullets and missiles break it,
/// and abilities can turn it into an item.
/// </summary>
public class Obstacle : MonoBehaviour
{
	public bool isBulletTarget = true;
	public int damage = 2;
	public float radius = 0.4f;
	// How far above (or below) it the car passes clear, as by a jump.
	public float height = 0.8f;
	// Speed of an NPC that drives along the road (0: none).
	public float npcSpeed;
	[NonSerialized]
	public bool movingAutoStart = true;
	[NonSerialized]
	public int npcDir;

	GameModeBase ctlGame;
	bool alive = true;
	bool moving;
	// Path
	WaypointPath path;
	Vector3 pathOrigin;
	float pathTime;
	// Projectile
	Vector3 velocity;
	float life;
	IProjectileParent owner;
	// NPC
	float npcWait;
	NpcSignBase lastNpcSign;

	public Vector3 pos
	{
		get { return transform.position; }
	}

	public bool isColliderEnabled
	{
		get { return alive && gameObject.activeInHierarchy; }
	}

	public bool isMoveable
	{
		get { return npcSpeed > 0f || GetComponent<WaypointPath>() != null || GetComponent<ObstacleMovingFollow>() != null; }
	}

	void Start()
	{
		ctlGame = FindObjectOfType<GameModeBase>();
		npcDir = transform.rotation.ToDirIndex();
	}

	public void LazyStart()
	{
		if (moving)
			return;
		moving = true;
		path = GetComponent<WaypointPath>();
		pathOrigin = transform.position;
		pathTime = 0f;
		ObstacleMovingFollow follow = GetComponent<ObstacleMovingFollow>();
		if (follow != null)
			follow.Begin(FindObjectOfType<GameModeBase>());
	}

	// Flies as a projectile of a turret or boss until its life ends.
	public void Launch(Vector3 _velocity, float _life, IProjectileParent _owner)
	{
		alive = true;
		velocity = _velocity;
		life = _life;
		owner = _owner;
		if (owner != null)
			owner.IncrSpawnCount();
		if (velocity.sqrMagnitude > 0f)
			transform.rotation = Quaternion.LookRotation(velocity);
	}

	void Update()
	{
		if (!alive || Game.isPaused || !Game.isReady)
			return;

		float dt = Game.deltaTime;
		if (owner != null)
		{
			transform.position += velocity * dt;
			life -= dt;
			if (life <= 0f)
			{
				DestroyAll();
				return;
			}
		}
		else if (moving)
		{
			if (path != null) MovePath(dt);
			else if (npcSpeed > 0f) MoveNpc(dt);
		}

		CheckHit();
	}

	#region Moving
	// Linear along the path points; each loop runs the whole path in `duration`, yoyo loops come back.
	void MovePath(float _dt)
	{
		Vector3[] points = path.points;
		if (points == null || points.Length < 2 || path.duration <= 0f)
			return;

		pathTime += _dt;
		float t = pathTime / path.duration;
		if (path.loopCount > 0)
			t = Mathf.Min(t, path.loopCount - 0.0001f);
		int loop = Mathf.FloorToInt(t);
		float f = t - loop;
		if (path.loopType == DG.Tweening.LoopType.Yoyo && loop % 2 == 1)
			f = 1f - f;

		int count = path.isClosed ? points.Length : points.Length - 1;
		float x = f * count;
		int i = Mathf.Min(Mathf.FloorToInt(x), count - 1);
		Vector3 a = points[i];
		Vector3 b = points[(i + 1) % points.Length];
		Vector3 p = Vector3.Lerp(a, b, x - i);
		transform.position = path.isRelative ? pathOrigin + p : p;
	}

	void MoveNpc(float _dt)
	{
		if (npcWait > 0f)
		{
			npcWait -= _dt;
			return;
		}
		transform.position += Constants.DIRECTIONS[npcDir] * npcSpeed * _dt;

		Vector3 p = transform.position;
		for (int i = 0; i < NpcSignBase.all.Count; i++)
		{
			NpcSignBase sign = NpcSignBase.all[i];
			Vector3 d = sign.transform.position - p;
			if (Mathf.Abs(d.x) < 0.1f && Mathf.Abs(d.z) < 0.1f && Mathf.Abs(d.y) < 1f)
			{
				if (sign != lastNpcSign)
				{
					lastNpcSign = sign;
					sign.Apply(this);
				}
				return;
			}
		}
	}

	public void TurnNpc(Vector3 _at, int _dir)
	{
		transform.position = new Vector3(_at.x, transform.position.y, _at.z);
		npcDir = _dir;
		transform.rotation = Constants.ROTATIONS[_dir];
	}

	public void WaitNpc(float _seconds)
	{
		npcWait = _seconds;
	}

	public void WarpNpc(Transform _exit)
	{
		transform.position = new Vector3(_exit.position.x, transform.position.y, _exit.position.z);
		npcDir = _exit.rotation.ToDirIndex();
		transform.rotation = Constants.ROTATIONS[npcDir];
	}
	#endregion

	#region Hit
	void CheckHit()
	{
		CarActor car = ctlGame != null ? ctlGame.ctlCar : null;
		if (car == null || !car.isReady || car.isDead || car.ctlParam.teleport.active || car.ctlParam.status.momentaryShield > 0f)
			return;

		Vector3 d = car.pos - pos;
		float reach = radius + car.bodyBounds.halfWidth * car.ctlParam.setting.colliderScale;
		if (Mathf.Abs(d.y) > height || d.x * d.x + d.z * d.z > reach * reach)
			return;

		if (car.ctlParam.isUnbeatable)
		{
			car.ctlLogger.AddObstacle(pos, false, 0);
			G.ED.DispatchEvent(new EHitObstacleEvent { type = CubieEventType.CRASH_OBSTACLE, fever = car.ctlParam.fever.active, gfx = 1 });
			DestroyAll();
			return;
		}

		car.ctlLogger.AddObstacle(pos, true, 0);
		car.OnEffect_Damage(damage);
		car.ctlParam.status.SetMomentaryShield(1.5f);
		G.ED.DispatchEvent(new EHitObstacleEvent { type = CubieEventType.HIT_OBSTACLE, gfx = 1 });
		ctlGame.ShakeCamera(0.3f, false);
		if (owner != null)
			DestroyAll();
	}

	// Broken by a bullet or missile.
	public void Shot()
	{
		if (!isColliderEnabled)
			return;
		G.ED.DispatchEvent(new EHitObstacleEvent { type = CubieEventType.EXPLOSION_OBSTACLE, gfx = 1 });
		DestroyAll();
	}

	public void DestroyAll()
	{
		if (!alive)
			return;
		alive = false;
		if (ctlGame != null && ctlGame.mgrTrack != null)
			ctlGame.mgrTrack.RemoveObsTarget(this);

		if (owner != null)
		{
			owner.DecrSpawnCount();
			owner = null;
			gameObject.Recycle();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		alive = true;
	}
	#endregion
}
