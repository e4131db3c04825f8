/// <summary>
/// Notice button whose badge tracks changes to the new completed-collection count.
/// </summary>
public class CollectionObjButton : NoticeObjectButton {
    protected override CubieEventType GetNoticeEventType() {
        return CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM;
    }
}
