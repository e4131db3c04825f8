/// <summary>
/// Spin reward confirm popup that uses PanelRewardConfirmBase's behaviour unchanged.
/// </summary>
public class PanelSpinRewardConfirm : PanelRewardConfirmBase 
{

}
