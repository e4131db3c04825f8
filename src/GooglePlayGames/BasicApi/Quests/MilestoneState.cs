/*
 * Progress of a quest milestone from not started to claimed, numbered 1 to 4.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum MilestoneState
    {
        NotStarted = 1,
        NotCompleted,
        CompletedNotClaimed,
        Claimed
    }
}
