// Confirms the reward won by watching an ad (ready screens).
public class PanelAdRewardConfirm : PanelRewardConfirmBase
{
}
