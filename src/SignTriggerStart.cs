using UnityEngine;

/// <summary>
/// Trigger sign: when the car passes, its targets (turrets, moving obstacles, moving blocks,
/// particle timers) start. "once" starts them for good; "stay" stops them again after duration.
/// </summary>
public class SignTriggerStart : SignBase
{
	public TYPE_TRIGGER triggerType = TYPE_TRIGGER.once;
	public float duration;
	[System.NonSerialized]
	public GameObject[] targetList = new GameObject[0];

	bool fired;

	// The targets wait for this sign instead of starting with the race.
	public void InitTriggerTargets()
	{
		foreach (GameObject go in targetList)
		{
			ParticleTimer timer = go.GetComponent<ParticleTimer>();
			if (timer != null)
				timer.autoStart = false;
		}
	}

	public override void OnCarEnter(CarControl _car)
	{
		if (fired || !_car.isActor)
			return;
		fired = true;

		foreach (GameObject go in targetList)
		{
			if (go == null) continue;
			go.SendMessage("LazyStart", SendMessageOptions.DontRequireReceiver);
		}
		if (triggerType == TYPE_TRIGGER.stay && duration > 0f)
			StartCoroutine(StopAfter());
	}

	System.Collections.IEnumerator StopAfter()
	{
		yield return new CTSWaitForSeconds(duration);
		foreach (GameObject go in targetList)
			if (go != null) go.SendMessage("LazyStop", SendMessageOptions.DontRequireReceiver);
	}
}
