/*
 * Unregister confirmation. No closes it; Yes logs out through LoginManager and then returns to the
 * title scene whatever the result.
 */
using UnityEngine;

public class PanelUnregist : BasePanel 
{
	public override void Close()
	{
        DestroyWithTween();
	}

	public void OnClick_No()
	{
		Close();
	}

	public void OnClick_Yes()
	{
		ProcUnregist();
	}

	#region private function

	private void ProcUnregist()
	{
        LoginManager.Logout(ProcUnregist_Complete);
	}

    private void ProcUnregist_Complete(bool _success)
    {
        SceneChanger.ChangeToTitle();
    }

	#endregion
}
