/// <summary>
/// A row of the Stages table with its chapter (TableStage).
/// </summary>
public class RowStage
{
	public int id;
	public int chapterNo;
	public int stageNo;
	public TYPE_GAME_MODE mode;
	public int icon;
	public int clearRt;
	public string desc;
	public string descMission;
	public string chapterName;
	public string chapterDesc;
}
