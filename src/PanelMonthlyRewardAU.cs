/*
 * Shows a number on a simple notice panel; Init writes _num into the label.
 */
using UnityEngine;

public class PanelMonthlyRewardAU : PanelSimpleNotice
{
	#region Serialize Fields
	[SerializeField] private UILabel		lblNum = null;
	#endregion

	#region Public Functions
	public void Init(int _num)								{ lblNum.text = _num.ToString(); }
	#endregion
}
