using UnityEngine;



/// <summary>
/// 일반 확인창
/// </summary>
public class PanelNormalConfirm : PanelConfirmBase {
	
}
