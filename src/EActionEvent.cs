using UnityEngine;

/// <summary>
/// Car action events at signs: turn (result 1..3 = bad..great), combo, check point, pause, teleport.
/// </summary>
public class EActionEvent : EventBase
{
	public Vector3 pos;
	public int result;
	public int score;
	public int combo;
	public bool perfect;
}
