// The place shown on a race result screen (RankRace5Fail).
public class RankRace5Fail : ResultMyRank
{
}
