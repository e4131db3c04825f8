/// <summary>
/// Reward confirmation popup for attendance: it runs the base setup with the reward and then shows
/// that reward in widReward.
/// </summary>
public class PanelAttendRewardConfirm : PanelRewardConfirmBase
{
    public WidReward widReward;

    public override void Init(DReward _reward)
    {
        base.Init(_reward);

        widReward.Init(_reward);
    }
}
