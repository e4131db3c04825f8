using UnityEngine;

/// <summary>
/// The run's score and coins: turns, combos, score items and broken obstacles add score (doubled
/// under score x2), coins add coins. On the clear show it counts up the bonus.
/// </summary>
public class ScoreManager
{
	public int score;
	public int coin;

	GameModeBase ctlGame;

	public ScoreManager(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
	}

	public void Init()
	{
		score = 0;
		coin = 0;
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN, OnTurn);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.COMBO, OnCombo);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.COIN, OnCoin);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BIG_COIN, OnCoin);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.SCORE, OnScore);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BIG_SCORE, OnScore);
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.CRASH_OBSTACLE, OnCrash);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.FIRE_SIGN_RESULT_FANFARE, OnFanfare);
	}

	int rate
	{
		get { return ctlGame.ctlCar != null ? ctlGame.ctlCarParam.scoreRate : 1; }
	}

	void OnTurn(EActionEvent _e)
	{
		if (_e.score <= 0)
			return;
		score += _e.score * rate;
		if (_e.result == (int)ACTION_RESULT.great)
			ctlGame.SpawnBigScoreMessage(_e.score * rate, _e.pos);
		else
			ctlGame.SpawnNormalScoreMessage(_e.score * rate, _e.pos);
	}

	void OnCombo(EActionEvent _e)
	{
		int bonus = _e.combo * 10 * rate;
		score += bonus;
		ctlGame.SpawnComboMessage(_e.combo);
		ctlGame.SpawnComboScoreMessage(bonus, _e.pos);
	}

	void OnCoin(EHitItemEvent _e)
	{
		coin += _e.type == CubieEventType.BIG_COIN ? 5 : 1;
	}

	void OnScore(EHitItemEvent _e)
	{
		int add = (_e.type == CubieEventType.BIG_SCORE ? 500 : 100) * rate;
		score += add;
		ctlGame.SpawnNormalScoreMessage(add, _e.pos);
	}

	void OnCrash(EHitObstacleEvent _e)
	{
		score += 50 * rate;
	}

	// The clear show counts up the bonus of the final score.
	void OnFanfare(EGameEvent _e)
	{
		FinalGameScore final = Game.result.finalScore;
		if (final != null)
			G.ED.DispatchEvent(new EScoreEvent { type = CubieEventType.INCR_BONUS_SCORE, total = final.bonusScore + final.heartScore, first = true, final = true });
	}
}
