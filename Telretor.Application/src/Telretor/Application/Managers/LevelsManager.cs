/*
 * Tracks level progress: the level list read from JSON, which levels are unlocked, the best stars
 * per level and the current level, all persisted in PlayerPrefs. Initialize must run first,
 * because it loads the structure that every other method indexes. Completing a level with stars
 * raises its best score and unlocks the next level, or flags the game completed after the last
 * one.
 */
using System;
using System.Collections.Generic;
using Telretor.Platform;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class LevelsManager
    {
        [Serializable]
        public class DBLevel
        {
            public int index;
            public int distance;
            public string image;
            public int stars = 0;

            public LevelState state;
        }

        [Serializable]
        public class Structure
        {
            public List<DBLevel> levels;
        }

        public enum LevelState
        {
            LOCKED,
            UNLOCKED
        }

        public static Structure structure;
        public static int lastAvailable = 0;
        public static int currentLevel = 0;
        public static float currentLevelProgress = 0f;


        public static void Initialize()
        {
            EventsManager.LevelComplete += OnLevelComplete;
            EventsManager.Reset += OnReset;

            structure = Json.Get<Structure>("structure.levels");
            Load();

            foreach (var level in structure.levels)
            {
                // lastAvailable starts at 1 if the game was completed and 0 otherwise, then counts
                // unlocked levels; with 5 levels all unlocked that gives 6 or 5, and currentLevel
                // becomes 5 either way.
                if (level.state == LevelState.UNLOCKED) lastAvailable++;
                level.stars = PlayerPrefs.GetInt("Stars" + level.index, 0);
            }

            // currentLevel is 1-based; every lookup uses currentLevel - 1, so it is kept within
            // 1..the level count.
            currentLevel = Mathf.Clamp(lastAvailable, 1, structure.levels.Count);
        }

        private static void OnReset()
        {
            currentLevelProgress = 0f;
        }

        /// <summary>
        /// The finish lies one pointsFrequency beyond the level distance.
        /// </summary>
        public static float GetFinishZPoint()
        {
            return SettingsManager.application.pointsFrequency + structure.levels[currentLevel - 1].distance;
        }

        public static float GetLevelDistanceProgress()
        {
            if (MarkerManager.Instance.marker == null) return 0f;
            Vector3 pos = MarkerManager.Instance.marker.transform.position;
            if (pos.z - Entities.PointGenerator.firstPoint.z < 0f) return 0f;
            // Fraction of the level covered by the marker past the first generated point, clamped
            // to 0..1; 50 units in on a 200-unit level gives 0.25.
            return Mathf.Clamp01(Mathf.Clamp(MarkerManager.Instance.marker.transform.position.z - Entities.PointGenerator.firstPoint.z, 0f, Mathf.Infinity) / (structure.levels[currentLevel - 1].distance));
        }

        public static float GetLevelDashLineProgress()
        {
            if (MarkerManager.Instance.marker == null) return 0f;
            if (MarkerManager.Instance.marker.transform.position.z - Entities.PointGenerator.firstPoint.z < 0f) return 0f;
            // Unlike the distance version, this ratio is not clamped.
            return currentLevelProgress / (structure.levels[currentLevel - 1].distance);
        }

        public static int GetLevelDashLinePercentsProgress()
        {
            // The cast truncates toward zero, so 0.457 gives 45.
            return (int)(GetLevelDashLineProgress() * 100f);
        }

        public static void Save(DBLevel item, LevelState state)
        {
            // The level's index string is the key; a level never saved reads back as 0, which is
            // LOCKED.
            PlayerPrefs.SetInt(item.index.ToString(), (int)state);
        }

        public static void Load()
        {
            // The loop starts at 1, so the first level keeps the state given in the JSON.
            for (int i = 1; i < structure.levels.Count; i++)
            {
                structure.levels[i].state = (LevelState) PlayerPrefs.GetInt(structure.levels[i].index.ToString());
            }

            if (PlayerPrefs.GetInt("GameCompleted", 0) == 0)
            {
                lastAvailable = 0;
            }
            else
            {
                lastAvailable = 1;
            }
        }

        public static void OnLevelComplete(int stars, int progressPercents)
        {
            // A completion with zero stars changes nothing.
            if (stars > 0)
            {
                if (stars > structure.levels[currentLevel - 1].stars)
                {
                    structure.levels[currentLevel - 1].stars = stars;
                    PlayerPrefs.SetInt("Stars" + structure.levels[currentLevel - 1].index, stars);
                }

                if (lastAvailable <= structure.levels.Count)
                {
                    // Only finishing the furthest unlocked level advances lastAvailable and
                    // reports it to the leaderboard; replaying an earlier level just re-saves the
                    // level at lastAvailable as unlocked.
                    if (lastAvailable == currentLevel)
                    {
                        lastAvailable++;
                        Services.UpdateLeaderboard(0, lastAvailable);
                    }

                    if (lastAvailable <= structure.levels.Count)
                    {
                        Save(structure.levels[lastAvailable - 1], LevelState.UNLOCKED);
                        structure.levels[lastAvailable - 1].state = LevelState.UNLOCKED;
                    }
                    else
                    {
                        // Past the last level there is nothing to unlock, so the game is flagged
                        // completed, which Load reads on the next start.
                        PlayerPrefs.SetInt("GameCompleted", 1);
                    }
                }
            }
        }
    }
}
