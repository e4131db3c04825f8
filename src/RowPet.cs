/// <summary>
/// A row of the Pets table (TablePet).
/// </summary>
public class RowPet
{
	public int pid;
	public int mid;
	public int order;
	public int group;
	public int grade;
	public bool isReward;
	public string name;
	public string descLong;
	public string descShort;
	public string descGet;
}
