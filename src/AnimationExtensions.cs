using UnityEngine;

public static class AnimationExtensions
{
	/// <summary>
	/// Sets the play speed of every clip.
	/// </summary>
	public static void SetSpeed(this Animation _anim, float _speed)
	{
		foreach (AnimationState state in _anim)
			state.speed = _speed;
	}
}
