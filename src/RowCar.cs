/// <summary>
/// A row of the Cars table (TableCar).
/// </summary>
public class RowCar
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
	public string abIcon;
	public int scoreItemId;
}
