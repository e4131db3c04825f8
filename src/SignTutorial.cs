using UnityEngine;

/// <summary>
/// Tutorial step marker (record "GT"): the first time the car reaches it, the in-game tutorial
/// shows step tutorialIdx.
/// </summary>
public class SignTutorial : SignBase
{
	public int tutorialIdx;

	public override void OnCarEnter(CarControl _car)
	{
		if (_car.isActor)
			SingletonMB2<InGameTutorialControl>.instance.Open(tutorialIdx);
	}
}
