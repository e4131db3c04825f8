// One reward slot of a result screen: the reward icon and its amount counted up (extra amounts count on later).
using System;
using UnityEngine;

public class ResultRewardItem : MonoBehaviour
{
	[SerializeField] private WidReward widReward = null;
	[SerializeField] private NumberPlusActor amountActor = null;

	private DReward reward = null;
	private int amount = 0;

	public void Init(DReward _reward)
	{
		reward = _reward;
		amount = _reward.amount;
		widReward.Init(_reward);
		amountActor.Init(0);
	}

	public void AddAmount(int _amount)
	{
		amount += _amount;
	}

	public void PlayAct(Action _onEnd)
	{
		if (null == reward)
		{
			_onEnd();
			return;
		}
		amountActor.Plus(amount - amountActor.GetCurNumber(), 0.5f, _onEnd);
	}

	public void SkipAct(Action _onEnd)
	{
		if (null != reward)
		{
			amountActor.Stop();
			amountActor.SetNumberDirectly(amount);
		}
		_onEnd();
	}
}
