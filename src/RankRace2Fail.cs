// The place shown on a race result screen (RankRace2Fail).
public class RankRace2Fail : ResultMyRank
{
}
