/// <summary>
/// Shows the reward attached to a mail through the shared reward confirmation base.
/// </summary>
public class PanelMsgReward : PanelRewardConfirmBase
{
	#region Public Functions
	public void Init(DMail _msgInfo)						{ base.Init(_msgInfo.reward); }
	#endregion
}
