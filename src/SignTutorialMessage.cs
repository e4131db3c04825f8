using UnityEngine;

/// <summary>
/// Tutorial message sign (record "MT,&lt;text key&gt;[,seconds]"): shows the message on the HUD when the car passes.
/// </summary>
public class SignTutorialMessage : SignBase
{
	string message = string.Empty;
	float duration = 2f;

	public void Init(string[] _info)
	{
		if (_info.Length > 1) message = _info[1];
		if (_info.Length > 2) float.TryParse(_info[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration);
	}

	public override void OnCarEnter(CarControl _car)
	{
		if (_car.isActor && message.Length > 0)
			PopupControl.ShowGameNotification(Localization2.Get(message), duration);
	}
}
