using UnityEngine;

/// <summary>
/// Laps and race time. A lap ends when the player's car leaves the goal (LAP_END); a lap under a
/// minute earns a bonus of 10 per second to spare; after the last lap the game ends.
/// </summary>
public class LapManager
{
	public int totalLap = 1;
	public int currentLap = 1;
	public float time;
	public int bonusScore;

	GameModeBase ctlGame;
	float lapStart;

	public LapManager(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
	}

	public void Init(int _lapCount)
	{
		totalLap = Mathf.Max(1, _lapCount);
		currentLap = 1;
		time = 0f;
		G.ED.AddEventListener<EGameEvent>(CubieEventType.LAP_END, OnLapEnd);
	}

	public void IncrTime(float _dt)
	{
		time += _dt;
	}

	void OnLapEnd(EGameEvent _e)
	{
		if (ctlGame.ctlCar == null || ctlGame.ctlCar.isFinish)
			return;

		bonusScore += Mathf.Max(0, Mathf.RoundToInt(60f - (time - lapStart))) * 10;
		lapStart = time;
		if (currentLap >= totalLap)
		{
			ctlGame.ctlCar.isFinish = true;
			G.ED.DispatchEvent(EventCreator.GameEndEvent(_e.pos, true));
			return;
		}
		currentLap++;
		if (currentLap == totalLap)
			ctlGame.mgrTrack.ReplaceStartSignToEndSign();
	}
}
