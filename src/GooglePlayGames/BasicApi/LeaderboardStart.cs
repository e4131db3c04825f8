/*
 * Where a leaderboard listing starts, top scores or around the player, numbered from 1.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered
    }
}
