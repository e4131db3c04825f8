using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Live ranking of the racers on the race HUD: finished racers by finish time, then the others by
/// how far along the road path they are. One label per place; the focused racer (a replay follows
/// it with the camera) is marked.
/// </summary>
public class WidPvpRank : MonoBehaviour
{
	public UILabel[] lblRanks = new UILabel[0];

	GameModeBase ctlGame;
	List<CarControl> cars = new List<CarControl>();
	List<CarControl> order = new List<CarControl>();
	int focusIdx = -1;

	public void Init(List<CarControl> _userCars)
	{
		cars = _userCars;
		UpdateRank();
	}

	public void Init(GameModeBase _ctlGame, List<CarControl> _userCars)
	{
		ctlGame = _ctlGame;
		Init(_userCars);
	}

	public void UpdateRank()
	{
		order = new List<CarControl>(cars);
		order.RemoveAll(e => e == null);
		order.Sort((a, b) =>
		{
			if (a.isFinish != b.isFinish) return a.isFinish ? -1 : 1;
			if (a.isFinish) return a.finishTime.CompareTo(b.finishTime);
			return b.progress.CompareTo(a.progress);
		});

		CarControl focus = focusIdx >= 0 && focusIdx < cars.Count ? cars[focusIdx] : null;
		for (int i = 0; i < lblRanks.Length; i++)
		{
			bool has = i < order.Count;
			NGUITools.SetActive(lblRanks[i].gameObject, has);
			if (has)
				lblRanks[i].text = string.Format("{0}{1} {2}", order[i] == focus ? ">" : string.Empty, i + 1, Name(order[i]));
		}
	}

	static string Name(CarControl _car)
	{
		return _car.userInfo != null && !string.IsNullOrEmpty(_car.userInfo.name) ? _car.userInfo.name : _car.name;
	}

	// Focuses the racer at that index of the racers (-1: none); a replay's camera follows it.
	public void FocusUser(int _idx)
	{
		focusIdx = _idx;
		if (ctlGame != null && _idx >= 0 && _idx < cars.Count)
			ctlGame.SetCameraFollowTarget(cars[_idx].compTransform);
		UpdateRank();
	}

	// The next racer.
	public void FocusUser()
	{
		if (cars.Count > 0)
			FocusUser((focusIdx + 1) % cars.Count);
	}
}
