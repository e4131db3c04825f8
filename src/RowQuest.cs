/// <summary>
/// A row of the Quests table (TableQuest).
/// </summary>
public class RowQuest
{
	public int id;
	public int questType;
	public int order;
	public string name;
	public int rewardType;
	public int rewardParam;
	public int rewardAmount;
	public string qid;
}
