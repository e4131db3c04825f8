// Shows the unit won as a collection reward in the cubie or pet inventory.
public class PanelInvenReward : PanelRewardConfirmBase
{
}
