using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chaser: once started it follows the player's car along the way the car drove, at the car's
/// top speed. After actionFailCount bad turns it may go berserk (faster for a while); near the car
/// it may get lazy (slower for a while).
/// </summary>
public class ObstacleMovingFollow : MonoBehaviour
{
	public bool useBerserk;
	public int actionFailCount;
	public float berserkProb;
	public float berserkTimeScale = 1f;
	public float berserkDuration;
	public bool useLazy;
	public float lazyDistance;
	public float lazyProb;
	public float lazyTimeScale = 1f;
	public float lazyDuration;
	public float lazyDelay;

	GameModeBase ctlGame;
	List<Vector3> trail = new List<Vector3>();
	bool started;
	int fails;
	float scale = 1f;
	float scaleRemain;
	float lazyWait;

	public void Begin(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
		started = true;
		lazyWait = lazyDelay;
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN, OnTurn);
	}

	void OnDestroy()
	{
		if (started && G.ED != null)
			G.ED.RemoveEventListener<EActionEvent>(CubieEventType.TURN, OnTurn);
	}

	void OnTurn(EActionEvent _e)
	{
		if (!useBerserk || _e.result != (int)ACTION_RESULT.bad)
			return;
		if (++fails >= actionFailCount)
		{
			fails = 0;
			if (Random.value < berserkProb)
				SetScale(berserkTimeScale, berserkDuration);
		}
	}

	void SetScale(float _scale, float _duration)
	{
		scale = _scale;
		scaleRemain = _duration;
	}

	void Update()
	{
		if (!started || Game.isPaused || !Game.isReady || ctlGame.ctlCar == null)
			return;

		float dt = Game.deltaTime;
		CarActor car = ctlGame.ctlCar;
		if (trail.Count == 0 || Vector3.Distance(trail[trail.Count - 1], car.pos) > 0.2f)
			trail.Add(car.pos);

		if (scaleRemain > 0f && (scaleRemain -= dt) <= 0f)
			scale = 1f;

		lazyWait -= dt;
		if (useLazy && scaleRemain <= 0f && lazyWait <= 0f && Vector3.Distance(transform.position, car.pos) < lazyDistance)
		{
			lazyWait = 1f;
			if (Random.value < lazyProb)
				SetScale(lazyTimeScale, lazyDuration);
		}

		float step = car.ctlParam.setting.speedMax * scale * dt;
		while (step > 0f && trail.Count > 0)
		{
			Vector3 to = trail[0];
			float d = Vector3.Distance(transform.position, to);
			if (d > step)
			{
				transform.position = Vector3.Lerp(transform.position, to, step / d);
				break;
			}
			transform.position = to;
			step -= d;
			trail.RemoveAt(0);
		}
	}
}
