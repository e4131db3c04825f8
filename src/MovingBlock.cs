using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A moving holder ("moving_holder"): once started it moves with its blocks along its route legs.
/// After the last leg it stops (playOnce), comes back leg by leg (yoyoInverse) or starts over from
/// where it began. A platform carries the car that stands on it.
/// </summary>
public class MovingBlock : MonoBehaviour
{
	public bool isPlatform;
	public bool yoyoInverse;
	public bool playOnce;
	public MovingBlockParam[] routes = new MovingBlockParam[0];
	[System.NonSerialized]
	public bool autoStart = true;

	bool started;
	List<Transform> riders = new List<Transform>();
	Vector3 lastPos;

	public void Init(GameModeBase _ctlGame)
	{
		lastPos = transform.position;
	}

	public void LazyStart()
	{
		if (started || routes.Length == 0)
			return;
		started = true;
		StartCoroutine(Run());
	}

	public void SetPlatformTarget(Transform _car, bool _attach)
	{
		if (!isPlatform)
			return;
		if (_attach && !riders.Contains(_car)) riders.Add(_car);
		if (!_attach) riders.Remove(_car);
	}

	IEnumerator Run()
	{
		Vector3 origin = transform.position;
		while (true)
		{
			for (int i = 0; i < routes.Length; i++)
				yield return StartCoroutine(Leg(routes[i], 1f));
			if (playOnce)
				yield break;
			if (yoyoInverse)
			{
				for (int i = routes.Length - 1; i >= 0; i--)
					yield return StartCoroutine(Leg(routes[i], -1f));
			}
			else
			{
				transform.position = origin;
			}
		}
	}

	IEnumerator Leg(MovingBlockParam _leg, float _sign)
	{
		yield return new CTSWaitForSeconds(_leg.delay);
		Vector3 from = transform.position;
		Vector3 to = from + _leg.move * _sign;
		float t = 0f;
		while (t < _leg.duration)
		{
			t += Game.deltaTime;
			transform.position = Vector3.Lerp(from, to, _leg.duration > 0f ? t / _leg.duration : 1f);
			yield return null;
		}
		transform.position = to;
	}

	// Riders move with the platform.
	void LateUpdate()
	{
		Vector3 delta = transform.position - lastPos;
		lastPos = transform.position;
		if (delta == Vector3.zero)
			return;
		for (int i = 0; i < riders.Count; i++)
			if (riders[i] != null)
				riders[i].position += delta;
	}
}
