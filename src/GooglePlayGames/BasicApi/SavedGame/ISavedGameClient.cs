using System.Collections.Generic;
using GooglePlayGames.OurUtils;
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Client for the saved game facility of Google Play Games.
	/// </summary>
	/// <remarks>
	/// A saved game has mostly the same meaning and usage as a file
	/// on a traditional filesystem. These methods are all asynchronous
	/// because some data sources can be remote, and hence, data
	/// retrieval may necessarily involve network traffic.
	/// </remarks>
	public interface ISavedGameClient
	{
	    /// <summary>
	    /// Open the specified saved game asynchronously with manual conflict resolution.
	    /// </summary>
	    /// <param name="filename">The saved game's filename.</param>
	    /// <param name="source">Whether to use cache or or fetch from network.</param>
	    /// <param name="prefetchDataOnConflict">Whether data should be prefetched on conflict.</param>
	    /// <param name="conflictCallback">The conflict resolver if manual conflict resolution is to be used.</param>
	    /// <param name="completedCallback">The callback to invoke when the operation is complete. Binary data may be <c>null</c> if there is a conflict and <c>prefetchDataOnConflict</c> was <c>false</c>.</param>
	    void OpenWithManualConflictResolution(
	        string filename,
	        DataSource source,
	        bool prefetchDataOnConflict,
	        ConflictCallback conflictCallback,
	        Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

	    /// <summary>
	    /// Open the specified saved game asynchronously using automatic conflict
	    /// resolution, prefetching the conflicting data.
	    /// </summary>
	    /// <param name="filename">The saved game's filename.</param>
	    /// <param name="source">Whether to use cache or or fetch from network.</param>
	    /// <param name="resolutionStrategy">The conflict resolution strategy if automatic conflict resolution is to be used.</param>
	    /// <param name="callback">The callback to invoke when the operation is complete. The resulting <c>NativeSavedGameMetadata</c> will never be in conflict.</param>
	    void OpenWithAutomaticConflictResolution(
	        string filename,
	        DataSource source,
	        ConflictResolutionStrategy resolutionStrategy,
	        Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		
	    /// <summary>
	    /// Reads the saved game data from the specified saved game metadata
	    /// asynchronously.
	    /// </summary>
	    /// <remarks>
	    /// Unlike other methods in this type, the assumption is that you already
	    /// <strong>have</strong> the saved game metadata.
	    /// </remarks>
	    /// <param name="metadata">Metadata for the saved game.</param>
	    /// <param name="completedCallback">The callback that is invoked
	    /// when the read is complete.</param>
	    void ReadBinaryData(
	        ISavedGameMetadata metadata,
	        Action<SavedGameRequestStatus, byte[]> completedCallback);

	    /// <summary>
	    /// Shows the select saved game UI.
	    /// </summary>
	    /// <param name="uiTitle">The title of the user interface that will be rendered on Android.</param>
	    /// <param name="maxDisplayedSavedGames">The maximum count of saved games to display.</param>
	    /// <param name="showCreateSaveUI">Whether to show create saved game UI or not.
	    ///   if this parameter is <code>true</code> the callback will get a
	    ///   callback that the status is <code>SelectUIStatus.SavedGameSelected</code>
	    ///   and <code>metadata</code> will be <code>null</code>.</param>
	    /// <param name="showDeleteSaveUI">Whether to show delete saved game UI or not.</param>
	    /// <param name="callback">The callback to invoke when the
	    ///   select UI has completed.</param>
	    void ShowSelectSavedGameUI(string uiTitle,
	                               uint maxDisplayedSavedGames,
	                               bool showCreateSaveUI,
	                               bool showDeleteSaveUI,
	                               Action<SelectUIStatus,
	                               ISavedGameMetadata> callback);
	
		/// <summary>
		/// Commits an update to a saved game asynchronously.
		/// </summary>
		/// <remarks>
		/// In the event that the file identified by <code>metadata</code>
		/// is changed on the server by some other process after this
		/// metadata was retrieved (like another device), this method will
		/// fail, as the optimistic concurrency control will fail.
		/// </remarks>
		/// <param name="metadata">The <code>ISavedGameMetadata</code>
		///   object representing the saved game.</param>
		/// <param name="updateForMetadata">An update to the saved
		///   game metadata as well as to the saved game itself.</param>
	    /// <param name="updatedBinaryData">The data to commit.</param>
	    /// <param name="callback">The callback that will be invoked with the result of this operation.</param>
	    void CommitUpdate(
	        ISavedGameMetadata metadata,
	        SavedGameMetadataUpdate updateForMetadata,
	        byte[] updatedBinaryData,
	        Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		/// <summary>
		/// Fetches all saved games.
		/// </summary>
		/// <param name="source">Whether to fetch from the cache or the server.</param>
		/// <param name="callback">The callback that's invoked when all saved games have been fetched.</param>
	    void FetchAllSavedGames(
	        DataSource source,
	        Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);


	    /// <summary>
	    /// Delete the underlying saved game file associated with the specified metadata.
	    /// </summary>
	    /// <param name="metadata">The metadata associated with the saved game file to delete.</param>
	    void Delete(ISavedGameMetadata metadata);
	}

	/// <summary>
	/// Saved game metadata.
	/// </summary>
	/// <remarks>
	/// Google Play Game services allows the storage of in-progress data for a
	/// saved game. This metadata is used in conjunction with the save game
	/// service. See the <see cref="ISavedGameClient"/> interface for more
	/// details about the save game service.
	/// </remarks>
	public interface ISavedGameMetadata
	{
		/// <summary>
		/// Gets a value indicating whether this instance is open.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is open; otherwise, <c>false</c>.
		/// </value>
		bool IsOpen { get; }

		/// <summary>
		/// Gets the uniquely identifying part of the name used to
		/// store the save game on persistent storage.
		/// </summary>
		/// <remarks>
		/// Usually the name of the file is including transport notations,
		/// like a protocol and a sandbox path. An example of a filename
		/// would be https://fd.example.com/documents/save0.sav.
		/// Here the unique part is <code>save0.sav</code>, which this
		/// method will return.
		/// </remarks>
		/// <value>The filename.</value>
        string Filename { get; }

		/// <summary>
		/// Gets the description, provided by the user when they 
		/// created the save game, of the save game.
		/// </summary>
		/// <remarks>
		/// The description is valid only when this metadata instance is
		/// the result of calling <code>ShowSelectSavedGameUI</code>. When
		/// the metadata was retrieved from <code>FetchAll</code> or
		/// <code>Open</code>, the description is <code>null</code>.
		/// </remarks>
		/// <value>The description.</value>
        string Description { get; }

		/// <summary>
		/// Gets the URL of a cover image, which will look something
		/// like a movie poster or album cover, for the save game.
		/// </summary>
		/// <value>The cover image U.</value>
		/// <returns>The cover image U.</returns>
        string CoverImageURL { get; }

		/// <summary>
		/// Gets the total amount of time that the player has played
		/// for the saved game. This is a sum of all play sessions
		/// of the saved game.
		/// </summary>
		/// <value>The total time played.</value>
        TimeSpan TotalTimePlayed { get; }

		/// <summary>
		/// Gets the last modified timestamp of this saved game.
		/// </summary>
		/// <value>The timestamp of the last modification.</value>
        DateTime LastModifiedTimestamp { get; }
	}

	/// <summary>
	/// Status codes for requests dealing with saved games.
	/// </summary>
	public enum SavedGameRequestStatus
	{
		/// <summary>
		/// The operation was successful.
		/// </summary>
		Success = 1,

		/// <summary>
		/// The operation timed out.
		/// </summary>
		TimeoutError = -1,

		/// <summary>
		/// There was an internal error within the play games library.
		/// </summary>
		InternalError = -2,

		/// <summary>
		/// The user is not authenticated. The operation
		/// needs to be retried, presumably after authentication.
		/// </summary>
		AuthenticationError = -3,

		/// <summary>
		/// The inputs provided to the operation were bad.
		/// </summary>
		BadInputError = -4,
	}

	/// <summary>
	/// Select ui status.
	/// </summary>
	/// <remarks>
	/// The "Normal" category indicates that the launching
	/// of the UI was satisfactorily handled (or the user
	/// cancelled it; cancelling is considered a normal
	/// condition). The "Error" set of statuses indicates
	/// what the client is expected to do in each particular
	/// error condition.
	/// </remarks>
	public enum SelectUIStatus {
		/// <summary>
		/// The game has decided to launch a new new saved game.
		/// </summary>
		SavedGameSelected = 1,

		// Normal conditions

		/// <summary>
		/// The user closed the UI without making a selection. This is a normal state
		/// in which this library is deliberately returning nothing.
		/// </summary>
		UserClosedUI = 2,

		// Error conditions

		// Handled by retrying the internal/network/service unavailable issue

		/// <summary>
		/// Some general internal error condition.
		/// </summary>
		InternalError = - 1,

		/// <summary>
		/// The operation timed out.
		/// </summary>
		TimeoutError = - 2,

		/// <summary>
		/// The user is not authenticated on PlayGames. The operation
		/// needs to be retried, presumably after authentication.
		/// </summary>
		AuthenticationError = - 3,
 
		/// <summary>
		/// The inputs provided to the operation were bad.
		/// </summary>
		BadInputError = - 4,
	}
}
