// The stars of the adventure clear: each lights as the counting score passes its mission score.
using System;
using UnityEngine;

public class ResultStar : MonoBehaviour
{
	[SerializeField] private StageStar stageStar = null;

	public void Init()
	{
		stageStar.Reset();
		stageStar.TurnOff();
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_1, OnGetStar1);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_2, OnGetStar2);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_3, OnGetStar3);
	}

	/// The stars follow the score count (the star events), so the act ends at once.
	public void PlayAct(Action _onEnd)
	{
		_onEnd();
	}

	public void SkipAct(Action _onEnd)
	{
		stageStar.TurnOn(Game.result.star);
		_onEnd();
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_1, OnGetStar1);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_2, OnGetStar2);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.GET_SUCCESS_STAR_3, OnGetStar3);
		}
	}

	void OnGetStar1(EUIEvent _e) { stageStar.TurnOn(1); }
	void OnGetStar2(EUIEvent _e) { stageStar.TurnOn(2); }
	void OnGetStar3(EUIEvent _e) { stageStar.TurnOn(3); }
}
