/// <summary>
/// A row of the RaceLeagues table (TableRaceLeague).
/// </summary>
public class RowRaceLeague
{
	public int id;
	public string nameKey;
	public string icon;

	public string name
	{
		get { return Localization2.Get(nameKey); }
	}
}
