using UnityEngine;

/// <summary>
/// Waits the given seconds of game time (Game.deltaTime), so it follows pause and time scale.
/// </summary>
public class CTSWaitForSeconds : CustomYieldInstruction
{
	private float remain;

	public CTSWaitForSeconds(float _seconds)
	{
		remain = _seconds;
	}

	public override bool keepWaiting
	{
		get
		{
			remain -= Game.deltaTime;
			return remain > 0f;
		}
	}
}
