using System;
using UnityEngine;

/// <summary>
/// Plays the object's animation on game time (stopped while paused, at Game.timeScale). Culling
/// turns it off while unseen; onPlayFirst runs when it plays the first time.
/// </summary>
public class CTSAnimation : MonoBehaviour
{
	public Action onPlayFirst;

	private Animation anim;
	private bool on = true;
	private bool played;

	public void Init()
	{
		anim = GetComponent<Animation>();
		if (anim != null)
			anim.Play();
	}

	public void TurnOn()
	{
		on = true;
		if (anim != null) anim.enabled = true;
	}

	public void TurnOff()
	{
		on = false;
		if (anim != null) anim.enabled = false;
	}

	private void Update()
	{
		if (anim == null || !on)
			return;

		anim.SetSpeed(Game.isPaused ? 0f : Game.timeScale);

		if (!played && anim.isPlaying)
		{
			played = true;
			if (onPlayFirst != null) onPlayFirst();
		}
	}
}
