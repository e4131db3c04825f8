using UnityEngine;

/// <summary>
/// Watches the run for a perfect clear: every turn great, no damage, no revive.
/// </summary>
public class PerfectClearChecker : MonoBehaviour
{
	bool perfect = true;
	int turns;

	void Start()
	{
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN, OnTurn);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN_NOT_FIRST, OnTurn);
		G.ED.AddEventListener<EBatteryEvent>(CubieEventType.BATTERY_DAMAGE, OnMiss);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.REVIVE, OnMiss);
	}

	void OnTurn(EActionEvent _e)
	{
		turns++;
		if (_e.result != (int)ACTION_RESULT.great)
			perfect = false;
	}

	void OnMiss(EventBase _e)
	{
		perfect = false;
	}

	public bool IsPerfectClear()
	{
		return perfect && turns > 0;
	}
}
