namespace GooglePlayGames.BasicApi
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using GooglePlayGames.BasicApi.Events;

    /// <summary>
    /// Delegate for invitation notification.
    /// </summary>
    /// <param name="invitation">the actual invitation.</param>
    /// <param name="shouldAutoAccept">whether you should auto-accept.</param>
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);

    /// <summary>
    /// Indicates where captured video is held.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Used for special cases only.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Writes captured video to an .mp4 file located in external storage.
        /// </summary>
        File = 0,

        /// <summary>
        /// Holds captured video only in memory. You can use this setting to minimize
        /// storage space usage when using the YouTube Live Streaming API.
        /// </summary>
        Stream = 1
    }

    /// <summary>
    /// Represents the current state of the capture overlay UI. Although most state
    /// changes to the capture overlay UI are initiated by users, your game
    /// can also start or stop video recording programmatically.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Used for special cases only.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The capture overlay UI is displayed, with the record and setting
        /// buttons visible. (Some other controls may be visible, depending on
        /// which orientation is being used.) No video is being recorded while
        /// the capture overlay UI is in this state.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// The capture overlay UI is hidden, but video recording is currently
        /// in-progress. Normally, tapping the recording LED icon minimizes the
        /// capture overlay UI to this state. Users can tap the recording LED
        /// icon to hide the overlay, which continues the video recording. If your
        /// game initiates video recording, tap the live region in the drawer area
        /// to return the capture overlay UI to the <c>Started</c> state.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Video recording has just ended. This state occurs only when recording
        /// has ended because the user clicked the pause button in the capture
        /// overlay UI. (Recording stops direclty when the game calls the
        /// <see cref="IVideosClient.ShowCaptureOverlay"/> method.) In this case,
        /// the recording has ended, and the capture overlay UI is still visible
        /// but must transition to its <c>Shown</c> state, where another button
        /// is visible to start recording again.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The overlay UI is slowly hiding itself because recording began
        /// under any of the following conditions:
        /// <ul>
        ///   <li>The user has just tapped the recording LED icon to hide the
        ///       overlay UI entirely.
        ///   </li>
        ///   <li>The user has just tapped the record button, at which point video
        ///       begins recording.
        ///   </li>
        ///   <li>Your game calls the <c>IVideoClient.ShowCaptureOverlay()</c> method
        ///       when video recording is already in-progress.
        ///   </li>
        /// </ul>
        /// Once the overlay UI finishes hiding itself, the UI transitions to
        /// the <c>Started</c> state. To return the capture overlay UI to its
        /// visible <c>Started</c> state, the game can call the
        /// <c>IVideoClient.ShowCaptureOverlay()</c> method.
        /// </summary>
        Dismissed = 4
    }

    /// <summary>
    /// Leaderboard time span.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules",
        "SA1602:EnumerationItemsMustBeDocumented",
        Justification = "These should be self-explanatory")]
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeaderboardTimeSpan) is 0, which is not a named
        /// member. An unset field holds that unnamed value.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    /// <summary>
    /// Leaderboard collection.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules",
        "SA1602:EnumerationItemsMustBeDocumented",
        Justification = "These should be self-explanatory")]
    public enum LeaderboardCollection
    {
        /// <summary>
        /// As with the time span, 0 is not a member. Keep the explicit values when adding members.
        /// </summary>
        Public = 1,
        Social = 2,
    }

    /// <summary>
    /// Leaderboard start.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules",
        "SA1602:EnumerationItemsMustBeDocumented",
        Justification = "These should be self-explanatory")]
    public enum LeaderboardStart
    {
        /// <summary>
        /// Also starts at 1, so an uninitialised value is not TopScores.
        /// </summary>
        TopScores = 1,
        PlayerCentered = 2,
    }

    /// <summary>
    /// Define data sources for load calls in this API.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from the cache when possible, otherwise from the network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Read from the network only.
        /// </summary>
        ReadNetworkOnly = 1
    }

    /// <summary>
    /// Title bar gravity.
    /// </summary>
    public enum Gravity {
        /// <summary>
        /// The values are explicit and not contiguous. The enum has no [Flags], so TOP |
        /// CENTER_HORIZONTAL gives 49, which has no name and prints as the number.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }

    /// <summary>
    /// The record quality when recording a video. Higher quality settings tend to have a
    /// larger file size.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Indicates a value that hasn't been set, This value should never be returned.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Standard Definition (SD) video.
        /// </summary>
        SD = 0,

        /// <summary>
        /// High Definition (HD) video.
        /// </summary>
        HD = 1,

        /// <summary>
        /// Extra High Definition (XHD) video. This setting will result in a large file size.
        /// </summary>
        XHD = 2,

        /// <summary>
        /// Full High Definition (FullHD) video. Video is recorded at a higher bits-per-second rate
        /// to increase quality while using CPU resources efficiently. This setting will result in
        /// a large file size.
        /// </summary>
        FullHD = 3
    }
}
