/*
 * Declares internal plumbing for the Play Games layer: a progress-reporting delegate, the
 * IClientImpl contract for building a native platform configuration, token clients, player-stats
 * requests and popup gravity, and interface mirrors of the Android Games result, callback and
 * stats types.
 */
namespace GooglePlayGames
{
    using GooglePlayGames.Native.PInvoke;
    using System;

    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native;

    //
    // Delegates.
    //

    #region ReportProgress

    internal delegate void ReportProgress(string id, double progress, Action<bool>callback);

    #endregion ReportProgress

    //
    // Interfaces.
    //

    #region IClientImpl

    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// Returns nothing; the status code and the PlayerStats arrive only through callback.
        /// </summary>
        void GetPlayerStats(
            IntPtr apiClientPtr,
            System.Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
    #endregion IClientImpl
}

#region Com.Google.Android.Gms.Common.Api

namespace Com.Google.Android.Gms.Common.Api
{
public interface Result
{

    //
    // Methods.
    //

    Status getStatus();
}

/// <summary>
/// The constraint R : Result means every onResult argument exposes getStatus.
/// </summary>
public interface ResultCallback<R> where R : Result
{

    //
    // Methods.
    //

    void onResult(R arg_Result_1);
}

}

#endregion Com.Google.Android.Gms.Common.Api

#region Com.Google.Android.Gms.Games.Stats

namespace Com.Google.Android.Gms.Games.Stats
{

public interface Stats
{

    //
    // Methods.
    //

    Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
}

/// <summary>
/// Inherits getStatus from Result, so a stats load result carries both its status and the
/// PlayerStats.
/// </summary>
public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
{

    //
    // Methods.
    //

    PlayerStats getPlayerStats();
}

}

#endregion Com.Google.Android.Gms.Games.Stats
