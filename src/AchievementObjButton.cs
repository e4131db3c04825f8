/// <summary>
/// Notice button bound to the event that reports a changed new-achievement count.
/// </summary>
public class AchievementObjButton : NoticeObjectButton
{
	protected override CubieEventType GetNoticeEventType()
	{
		return CubieEventType.CHANGE_NEW_ACHIEVEMENT_NUM;
	}
}
