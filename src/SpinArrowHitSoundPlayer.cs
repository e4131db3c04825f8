/*
 * Hit-sound player whose overlap hits dispatch a HitSpinArrow event.
 */
using UnityEngine;



public class SpinArrowHitSoundPlayer : UIHitSoundPlayer
{
	#region UIHitSoundPlayer override

	protected override void DispatchSoundEvent()
	{
		G.DispatchEvent<EUIEvent>(EventCreator.HitSpinArrow());
	}

	#endregion
}
