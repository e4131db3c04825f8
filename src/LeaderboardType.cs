/// <summary>
/// Leaderboard kinds; the total star count, value 0, is the only member.
/// </summary>
public enum LeaderboardType
{
	StarTotalNum = 0,
}
