using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Interface for events. Events are best-effort metrics you can use
    /// to collect usage patterns in your game. (For example, how many
    /// times a day a player starts the game, how many times they complete
    /// dungeon X, how many times they get wounded, etc). There are
    /// two visibility levels: Hidden and Revealed. When an event is "hidden",
    /// in most circumstances Google Play Games will not show it to players.
    /// When it is "revealed", its name, description and image can be shown
    /// to players in most circumstances.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all events. Note that event metadata (like name) is not fetched.
        /// </summary>
        /// <param name="source">Whether to retrieve from cache or from network.</param>
        /// <param name="callback">Callback to receive list of events.
        /// Status code <c>ResponseStatus.Success</c>
        /// for a successful fetch.</param>
        void FetchAllEvents(
            DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches a specific event.
        /// </summary>
        /// <param name="source">Whether to fetch from cache or from network.</param>
        /// <param name="eventId">The event ID to fetch.</param>
        /// <param name="callback">Callback to receive event. Status code
        /// will be <c>ResponseStatus.Success</c> if the event was
        /// fetched successfully.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event by the specified number of steps. This is best-effort.
        /// </summary>
        /// <param name="eventId">Identifier of the event.</param>
        /// <param name="stepsToIncrement">Number of steps to increment by.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>
    /// Describes the visibility level of an event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event is hidden by default. In most instances, Google Play Games will not reveal
        /// this event to the player.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// The event is revealed by default. In most instances, Google Play Games
        /// will show this event/quest to players with its name, description, and image visible.
        /// </summary>
        Revealed = 2
    }
}
