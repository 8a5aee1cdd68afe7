namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface to the games events API.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>Fetch a list of events.</summary>
        /// <param name="source">The source of this data.</param>
        /// <param name="callback">The callback invoked on fetch.</param>
        void FetchAllEvents(
            DataSource source,
            System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetch a single event. do not do anything with the returned event if
        /// the status is not ResponseStatus.Success, or ResponseStatus.SuccessWithStale.
        /// </summary>
        /// <param name="source">The source of this data.</param>
        /// <param name="eventId">The id of the event.</param>
        /// <param name="callback">The callback method.</param>
        void FetchEvent(
            DataSource source,
            string eventId,
            System.Action<ResponseStatus, IEvent> callback);

        /// <summary>Increment the event.</summary>
        /// <param name="eventId">The id of the event.</param>
        /// <param name="stepsToIncrement">The number of steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>Visibility of the event.</summary>
    public enum EventVisibility
    {
        /// <summary>This event is hidden to players.</summary>
        Hidden = 1,

        /// <summary>
        /// This event is displayed to players.
        /// </summary>
        Revealed = 2,
    }
}
