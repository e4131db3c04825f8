// The score gauge of the adventure clear, filled up to the three-star score as the score counts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultStarGauge : MonoBehaviour
{
	[SerializeField] private UIProgressBar bar = null;

	public void Init()
	{
		bar.value = 0f;
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.UPDATE_ADV_CLEAR_SCORE, OnUpdateScore);
	}

	public void PlayAct(Action _onEnd)
	{
		// The bar follows the UPDATE_ADV_CLEAR_SCORE events sent while the score counts, so this
		// act ends at once.
		_onEnd();
	}

	public void SkipAct(Action _onEnd)
	{
		SetScore(Game.result.finalScore.score);
		_onEnd();
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.UPDATE_ADV_CLEAR_SCORE, OnUpdateScore);
		}
	}

	void SetScore(int _score)
	{
		List<int> _missions = G.LOBBY_ADV.stage.starMission;
		// The last star mission is the full mark: with 3000 there, a score of 1500 gives 0.5 and
		// 4000 clamps to 1.
		int _max = _missions.IsNullOrEmpty() ? 0 : _missions[_missions.Count - 1];
		// With no missions, or a full mark of 0, the bar shows full.
		bar.value = (0 < _max) ? Mathf.Clamp01((float)_score / _max) : 1f;
	}

	void OnUpdateScore(EUIEvent _e)
	{
		SetScore(_e.num);
	}
}
