// Stands in for Google Play Games (GooglePlayGames.PlayGamesPlatform). A plain stand-in: Activate
// makes it Social.Active; sign-in succeeds as a local player; reported scores and achievement
// progress are kept (the best of each) and answered true; the leaderboard UI calls are counted.
// Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        private sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds here, on the next frame, with no account and no screen,
            /// whereas the real plugin can answer false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                PlayerLoop.Post(() =>
                {
                    this.authenticated = true;
                    if (callback != null) { callback(true); }
                });
            }
        }

        private static PlayGamesPlatform instance;

        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public int leaderboardUIRequests;

        private readonly LocalPlayer player = new LocalPlayer();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return this.player; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!this.scores.TryGetValue(board, out best) || score > best)
            {
                this.scores[board] = score;
            }
            Answer(callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double best;
            if (!this.progress.TryGetValue(achievementID, out best) || progress > best)
            {
                this.progress[achievementID] = progress;
            }
            Answer(callback);
        }

        public void ShowLeaderboardUI()
        {
            // Only counted here; the real plugin opens the leaderboard screen.
            this.leaderboardUIRequests++;
        }

        /// <summary>
        /// Empty here, unlike the real plugin, which opens the achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
        }

        private static void Answer(Action<bool> callback)
        {
            if (callback != null)
            {
                PlayerLoop.Post(() => callback(true));
            }
        }
    }
}
