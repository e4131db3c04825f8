// The cubie prop button of the lobby home; its badge shows completed cubie collections.
public class InvenCubieObjButton : NoticeObjectButton
{
	#region NoticeObjectButton override

	protected override CubieEventType GetNoticeEventType()
	{
		return CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_CUBIE;
	}

	#endregion
}
