/// <summary>
/// A row of the RewardTypes table (TableRewardType).
/// </summary>
public class RowRewardType
{
	public int id;
	public string nameKey;
	public string descKey;
	public string icon;

	public string name
	{
		get { return Localization2.Get(nameKey); }
	}
	public string desc
	{
		get { return Localization2.Get(descKey); }
	}
}
