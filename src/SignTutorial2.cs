using UnityEngine;

/// <summary>
/// Tutorial hint sign (record "AT,&lt;group&gt;"): passing it hides its group's hints; a mistake shows them again (TrackManager).
/// </summary>
public class SignTutorial2 : SignBase
{
	public int group;

	public void Init(string[] _info)
	{
		if (_info.Length > 1)
			int.TryParse(_info[1], out group);
	}

	public override void OnCarEnter(CarControl _car)
	{
		if (_car.isActor)
			_car.ctlGame.mgrTrack.SetDeactiveTutorialSign(group);
	}
}
