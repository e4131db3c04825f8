/// <summary>
/// A row of the RaceRewards table (TableRaceReward): a league reward.
/// </summary>
public class RowRaceReward
{
	public int id;
	public string nameKey;
	public int rewardType;
	public int rewardParam;
	public int rewardAmount;

	public string name
	{
		get { return Localization2.Get(nameKey); }
	}
}
