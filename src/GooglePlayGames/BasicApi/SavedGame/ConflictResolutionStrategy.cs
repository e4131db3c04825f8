/*
 * Automatic rules for settling a saved game conflict: longest playtime, the original copy, or the
 * unmerged one.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseOriginal,
		UseUnmerged,
	}
}
