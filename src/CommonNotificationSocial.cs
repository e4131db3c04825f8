/*
 * Social notification panel that builds its text from a message id and up to three format
 * arguments. It plays its opening through StartTweenDelay and closes without a tween waitDuration
 * seconds after LazyStart, or when clicked.
 */
using UnityEngine;
using System.Collections;

public class CommonNotificationSocial : BasePanel 
{
	#region Variables.

	public UILabel lblMessage;

	float waitDuration;

	#endregion

	protected override void InitPanel() 
	{
		autoStartTween = false;
		base.InitPanel();
	}
	
	public void Init( int _msgId, string[] _params, float _waitDuration = 2f ) 	{
		waitDuration = _waitDuration;
		
		SetText(_msgId, _params);

		StartTweenDelay( () =>
		{
		});
	}

	public override void LazyStart() {
		base.LazyStart();
		ProcAutoClose();
	}

	public void ProcAutoClose() {
		StartCoroutine(ProcAutoClose_Internal());
	}
	
	IEnumerator ProcAutoClose_Internal() {
		yield return new WaitForSeconds( waitDuration );
		
		DestroyWithoutTween();
	}

	public void OnClickClose() {
		DestroyWithoutTween();
	}

	private void SetText(int _msgId, string[] _params)
	{
		if(!_params.IsNullOrEmpty())
		{
			switch(_params.Length)
			{
			case 1:
				lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0]);
				break;
			case 2:
				lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0], _params[1]);
				break;
			case 3:
				lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0], _params[1], _params[2]);
				break;
			}
		}
		else
		{
			lblMessage.text = Localization.Get("@UI_DYN_NOTI_" + _msgId);
		}
	}
}
