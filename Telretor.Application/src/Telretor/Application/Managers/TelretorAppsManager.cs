/*
 * Holds a list of app entries loaded from JSON, with each icon loaded from Resources by the app's
 * name. On each settings or finish event it picks a random entry not yet picked; once every entry
 * has been used, the used list is cleared and the cycle starts again. GetTelretorAppData returns
 * the current pick, which is entry 0 until the first event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class TelretorAppsManager
    {
        [System.Serializable]
        public class TelretorAppData
        {
            public string   id;
            public string   name;
            public string   bundle;
            public Sprite   icon;
        }
        [System.Serializable]
        public class TelretorAppsData
        {
            public TelretorAppData[] applications;
        }
        private static TelretorAppsData   telretorAppsData;
        private static int              index = 0;
        private static List<int>        usedIndices = new List<int>();
        /// <summary>
        /// Holds 0 to n-1, one index per loaded app; it is built in Initialize.
        /// </summary>
        private static List<int>        indices = new List<int>();
        public static void Initialize()
        {
            telretorAppsData = Json.Get<TelretorAppsData>("structure.apps");
            foreach (TelretorAppData app in telretorAppsData.applications)
            {
                app.icon = Resources.Load<Sprite>($"AppsIcons/{app.name}");
                indices.Add(indices.Count);
            }
            Subscribe();
        }
        private static void Subscribe()
        {
            EventsManager.Settings += OnSettings;
            EventsManager.Finish += OnFinish;
        }
        private static void Unsubscribe()
        {

        }
        private static void OnSettings()
        {
            UpdateTelretorAppData();
        }
        private static void OnFinish()
        {
            UpdateTelretorAppData();
        }
        private static void UpdateTelretorAppData()
        {
            // After every index has been shown, the used list is cleared; with 3 apps, each
            // appears once before any repeats.
            if (indices.Count == usedIndices.Count) usedIndices.Clear();
            index = List_Random.Random(indices.Except(usedIndices).ToList());
            usedIndices.Add(index);
        }
        /// <summary>
        /// Valid only after Initialize has loaded the data.
        /// </summary>
        public static TelretorAppData GetTelretorAppData() => telretorAppsData.applications[index];
    }
}
