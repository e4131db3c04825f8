/*
 * Quest lifecycle from upcoming through accepted to completed, expired or failed, numbered 1 to 6.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestState
    {
        Upcoming = 1,
        Open,
        Accepted,
        Completed,
        Expired,
        Failed
    }
}
