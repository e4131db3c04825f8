/*
 * Panel that shows a single reward number and closes with a tween when OK is pressed. Init writes
 * the number into lbNum once the open tween delay has passed, and InitPanel checks the inspector
 * references and wires the OK button.
 */
using UnityEngine;
/**
* @brief 多余货币
*
**/
public class PanelResultOverlapGatcha : BasePanel
{
	//===============================================================================================================//
	// INSPECTRO
	//===============================================================================================================//
	[SerializeField] private UILabel lbNum;
	[SerializeField] private UIButton btnOk;
	//===============================================================================================================//
	// BASE PANEL
	//===============================================================================================================//
	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init(int _rewardNum)
	{
		StartTweenDelay(() => {
			lbNum.text = _rewardNum.ToString();
		});
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		CheckField();
		EventDelegate.Set(btnOk.onClick, OnClick_Ok);

		base.InitPanel();
	}

	/// <summary>
	/// Logs each missing inspector reference. It does not stop InitPanel from continuing.
	/// </summary>
	private void CheckField()
	{
		if (null == lbNum) Debug.LogError("lbNum is null");
		if (null == btnOk) Debug.LogError("btnOk is null");
	}

	private void OnClick_Ok()
	{
		Close();
	}
}
