using UnityEngine;

/// <summary>
/// Start gate. It is ready for a lap end once the car has left it; on the last lap, leaving it shows
/// the goal (a track without its own end sign gets one at the start). A name ending in "_R" marks a
/// reversed track; otherPosList are the start slots of the other racers.
/// </summary>
public class SignStart : SignBase
{
	public CubiDoor door;
	public Transform[] otherPosList;
	[System.NonSerialized]
	public GameModeBase ctlGame;
	[System.NonSerialized]
	public bool isReady;

	void Awake()
	{
		// Without placed slots the other racers line up behind the start, two abreast.
		if (otherPosList != null && otherPosList.Length > 0)
			return;
		otherPosList = new Transform[6];
		for (int i = 0; i < otherPosList.Length; i++)
		{
			otherPosList[i] = new GameObject("Slot_" + i).transform;
			otherPosList[i].parent = transform;
			otherPosList[i].localPosition = new Vector3(i % 2 == 0 ? -0.25f : 0.25f, 0f, -0.8f * (i / 2 + 1));
			otherPosList[i].localRotation = Quaternion.identity;
		}
	}

	public override void OnCarEnter(CarControl _car)
	{
		_car.OnEnterSignStart(this);
	}

	public override void OnCarExit(CarControl _car)
	{
		_car.OnExitSignStart(this);
		if (isReady || !_car.isActor)
			return;

		isReady = true;
		if (ctlGame != null && ctlGame.mgrLap.currentLap >= ctlGame.mgrLap.totalLap)
			ctlGame.mgrTrack.ReplaceStartSignToEndSign();
	}
}
