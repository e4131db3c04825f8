/*
 * Raised on a saved game conflict, passing a resolver plus metadata and bytes for both the
 * original and the unmerged copy, so the handler can choose one.
 */
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public delegate void ConflictCallback(
        IConflictResolver resolver,
        ISavedGameMetadata original,
        byte[] originalData,
        ISavedGameMetadata unmerged,
        byte[] unmergedData);
}
