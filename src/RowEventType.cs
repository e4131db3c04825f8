/// <summary>
/// A row of the EventTypes table (TableEventType).
/// </summary>
public class RowEventType
{
	public int id;
	public string nameKey;
	public string condKey;

	public string name
	{
		get { return Localization2.Get(nameKey); }
	}
	public string cond
	{
		get { return Localization2.Get(condKey); }
	}
}
