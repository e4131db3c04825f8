/// <summary>
/// A row of the Chapters table (TableStage): the chapter name, and its bundle number.
/// </summary>
public class RowStageChapter
{
	public int id;
	public string chapterName;
	public string chapterDesc;
	public int bundle;
}
