// The coins won on a result screen, counted up.
using System;
using UnityEngine;

public class ResultCoin : MonoBehaviour
{
	[SerializeField] private NumberPlusActor coinActor = null;

	private int coin;

	public void Init(int _coin)
	{
		coin = _coin;
		coinActor.Init(0);
	}

	public void PlayAct(Action _onEnd)
	{
		coinActor.Plus(coin, 1f, _onEnd);
	}

	public void SkipAct(Action _onEnd)
	{
		coinActor.Stop();
		coinActor.SetNumberDirectly(coin);
		_onEnd();
	}
}
