// The place shown on a race result screen (RankRace2Clear).
public class RankRace2Clear : ResultMyRank
{
}
