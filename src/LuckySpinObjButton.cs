// The daily spin prop button of the lobby home; its badge shows while spins are free.
public class LuckySpinObjButton : NoticeObjectButton
{
	protected override CubieEventType GetNoticeEventType()
	{
		return CubieEventType.CHANGE_LUCKY_SPIN_NUM;
	}
}
