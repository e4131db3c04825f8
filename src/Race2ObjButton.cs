// The duel (race2) prop button of the lobby race area; its badge shows race challenges received.
public class Race2ObjButton : NoticeObjectButton
{
	protected override CubieEventType GetNoticeEventType()
	{
		return CubieEventType.CHANGE_RACE_CHALLENGE_NUM;
	}
}
