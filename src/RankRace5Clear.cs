// The place shown on a race result screen (RankRace5Clear).
public class RankRace5Clear : ResultMyRank
{
}
