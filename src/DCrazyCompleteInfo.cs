/// <summary>
/// A crazy route just completed: its chapter, last stage and reward, kept until the lobby has
/// played the completion act.
/// </summary>
public class DCrazyCompleteInfo
{
	public int chapterID;
	public int stageID;
	public DReward reward;

	public DCrazyCompleteInfo(int _chapterID, int _stageID, DReward _reward)
	{
		chapterID = _chapterID;
		stageID = _stageID;
		reward = _reward;
	}
}
