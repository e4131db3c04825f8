using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction.
	/// </summary>
	
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }
	
	/// <summary>
	/// What to do with colliders if the animation is disabled.
	/// </summary>

	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }

	/// <summary>
	/// What to do if an object playing an animation is enabled.
	/// </summary>

	public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1, IgnoreDisabledState = 2 }
}
