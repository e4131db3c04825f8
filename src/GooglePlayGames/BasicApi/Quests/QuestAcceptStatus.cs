/*
 * Result of accepting a quest; Success is 0 and every other member is a failure reason.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestAcceptStatus
    {
        Success,
        BadInput,
        InternalError,
        NotAuthorized,
        Timeout,
        QuestNoLongerAvailable,
        QuestNotStarted
    }
}
