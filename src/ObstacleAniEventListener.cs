using UnityEngine;

/// <summary>
/// Plays the sounds an obstacle's animation asks for, while the obstacle is on screen (ObstacleOptimization turns it off).
/// </summary>
public class ObstacleAniEventListener : AniEventListenerBase
{
	bool on = true;

	public void TurnOn()
	{
		on = true;
	}

	public void TurnOff()
	{
		on = false;
	}

	// Animation event.
	void PlaySound(SoundType _soundType)
	{
		if (!on || G.ED == null)
			return;
		G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.PLAY_ANI_SOUND_OBSTACLE, soundType = _soundType, trans = transform });
	}
}
