/*
 * Leaderboard scope, public or social, starting at 1 so zero names neither.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social
    }
}
