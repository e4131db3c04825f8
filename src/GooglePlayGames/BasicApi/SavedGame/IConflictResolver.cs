/*
 * Settles a saved game conflict by choosing which metadata wins.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface IConflictResolver {
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}
}
