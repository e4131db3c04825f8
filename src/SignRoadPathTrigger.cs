using UnityEngine;

/// <summary>
/// One point of the track's road path (prefab P_Sign_98_RoadPathTrigger): the cars' road-path
/// checkers count the points they pass, which orders the racers.
/// </summary>
public class SignRoadPathTrigger : MonoBehaviour
{
	[System.NonSerialized]
	public int index;

	public void Init(GameModeBase _ctlGame, int _index)
	{
		index = _index;
	}
}
