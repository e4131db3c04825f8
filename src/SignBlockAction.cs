using UnityEngine;

/// <summary>
/// Tutorial block-action sign (record "BA,&lt;action&gt;"): when the car passes, the tutorial does the
/// action for the player (TYPE_GAME_TUTORIAL_ACTION: reset/click jump, click/charge fever).
/// </summary>
public class SignBlockAction : SignBase
{
	TYPE_GAME_TUTORIAL_ACTION action;

	public void Init(string[] _info)
	{
		int value;
		if (_info.Length > 1 && int.TryParse(_info[1], out value))
			action = (TYPE_GAME_TUTORIAL_ACTION)value;
	}

	public override void OnCarEnter(CarControl _car)
	{
		if (_car.isActor)
			G.ED.DispatchEvent(new ETutorialEvent { type = CubieEventType.TUTORIAL_ACTION, actionType = action });
	}
}
