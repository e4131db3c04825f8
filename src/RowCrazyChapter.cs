/// <summary>
/// A row of the CrazyChapters table (TableCrazy): the chapter and how it unlocks.
/// </summary>
public class RowCrazyChapter
{
	public int id;
	public string nameKey;
	public int unlockType;
	public int unlockParam;

	public string name
	{
		get { return Localization2.Get(nameKey); }
	}
}
