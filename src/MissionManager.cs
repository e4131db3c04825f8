/// <summary>
/// The adventure stage's mission during a run (time, coins, hearts left, fever uses, best combo):
/// the tracked value is compared with the mission limit (at least, or at most); result is "1" when
/// the mission is met, else "0".
/// </summary>
public class MissionManager
{
	public string result = "0";

	DAdventureMission mission;
	int value;

	public MissionManager(GameModeBase _ctlGame)
	{
	}

	// A mode without a mission.
	public void Init()
	{
		mission = null;
	}

	public void Init(DAdventureMission _mission)
	{
		mission = _mission;
		value = 0;
		Check();
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.COIN, OnCoin);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BIG_COIN, OnCoin);
		G.ED.AddEventListener<EFeverEvent>(CubieEventType.FEVER_START, OnFever);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.COMBO, OnCombo);
	}

	public void TrackMissionScore(TYPE_ADVENTURE_MISSION _type, METHOD_MISSION_SCORE _method, int _value)
	{
		if (mission == null || mission.type != _type)
			return;
		switch (_method)
		{
			case METHOD_MISSION_SCORE.incr: value += _value; break;
			case METHOD_MISSION_SCORE.reset: value = _value; break;
			case METHOD_MISSION_SCORE.resetGT: if (_value > value) value = _value; break;
			case METHOD_MISSION_SCORE.clear: value = 0; break;
		}
		Check();
	}

	void Check()
	{
		if (mission != null)
			result = (mission.isGT ? value >= mission.limit : value <= mission.limit) ? "1" : "0";
	}

	void OnCoin(EHitItemEvent _e)
	{
		TrackMissionScore(TYPE_ADVENTURE_MISSION.coinItem, METHOD_MISSION_SCORE.incr, _e.type == CubieEventType.BIG_COIN ? 5 : 1);
	}

	void OnFever(EFeverEvent _e)
	{
		TrackMissionScore(TYPE_ADVENTURE_MISSION.feverUse, METHOD_MISSION_SCORE.incr, 1);
	}

	void OnCombo(EActionEvent _e)
	{
		TrackMissionScore(TYPE_ADVENTURE_MISSION.comboMax, METHOD_MISSION_SCORE.resetGT, _e.combo);
	}
}
