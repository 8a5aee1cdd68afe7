// Stands in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms). A plain
// stand-in: Social forwards to the active platform, which PlayGamesPlatform.Activate() sets.
// Before a platform is activated there is no sign-in service: the user stays signed out, every
// answer is false, the UI calls do nothing. Answers arrive on the next frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Holds only the members the project calls; Unity's ILocalUser also carries profile data such
    /// as userName and friends.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// Cut down the same way: Unity's ISocialPlatform also loads scores, achievements and users,
    /// and creates leaderboards.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ShowLeaderboardUI();

        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Unavailable()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        private sealed class Unavailable : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser
            {
                get { return this; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Answer(callback);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                Answer(callback);
            }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                Answer(callback);
            }

            public void ShowLeaderboardUI()
            {
            }

            public void ShowAchievementsUI()
            {
            }

            private static void Answer(Action<bool> callback)
            {
                if (callback != null)
                {
                    PlayerLoop.Post(() => callback(false));
                }
            }
        }
    }
}
