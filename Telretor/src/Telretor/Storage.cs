/*
 * Wraps Unity PlayerPrefs in static helpers for ints, strings and booleans; the setters change
 * values in PlayerPrefs, and Save flushes them to disk.
 */
using UnityEngine;

namespace Telretor
{
    public class Storage
    {
        // Getters -------------------------------------------------------------

        public static int GetInt(string key, int value = 0)
        {
            return PlayerPrefs.GetInt(key, value);
        }

        public static string GetString(string key, string value = "")
        {
            return PlayerPrefs.GetString(key, value);
        }

        public static bool GetBool(string key)
        {
            // A missing key reads as 0 and so is false; only a stored 1 counts as true, and any
            // other int is false.
            return (PlayerPrefs.GetInt(key) == 1);
        }

        // Setters -------------------------------------------------------------

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        // Arithmetic ----------------------------------------------------------

        public static void IncreaseInt(string key, int value = 1)
        {
            // Reads with the PlayerPrefs default of 0, so on a missing key IncreaseInt(key, 3)
            // stores 3.
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
        }

        public static void DecreaseInt(string key, int value = 1)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - value);
        }

        // Control -------------------------------------------------------------

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static void Clear()
        {
            // Deletes every PlayerPrefs key of the app, including keys not written through this
            // class.
            PlayerPrefs.DeleteAll();
        }
    }
}
