/*
 * Loads the marker catalogue from the structure.store JSON, lays saved progress from PlayerPrefs
 * over it, and exposes the current item, all items and the unlocked ones. Load appends to allItems
 * and unlockItems without clearing them, so a second call would add every item again. Selections
 * and purchases are written back to PlayerPrefs under keys that Load reads on the next start.
 */
using System.Collections.Generic;
using Telretor.Application.Entities;
using Telretor.Application;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class ItemsManager
    {
        public static Structure structure;
        public static DBItem current;
        public static List<DBItem> allItems = new List<DBItem>();
        public static List<DBItem> unlockItems = new List<DBItem>();
        public static int currentItemIndex;
        public static bool Random = false;
        public static int RandomMarker = -1;

        public static void Initialize()
        {
            structure = Json.Get<Structure>("structure.store");

            // Defaults to item index 1 when nothing is saved.
            currentItemIndex = PlayerPrefs.GetInt("currentItem", 1);

            RandomMarker = PlayerPrefs.GetInt("RandomMarker", -1);

            // Random is true for any saved RandomMarker other than -1.
            Random = RandomMarker == -1 ? false : true;

            Load();

            EventsManager.ItemSelected += OnItemSelected;
        }

        public static void Save(DBItem item, ItemState state, bool video = false)
        {
            // The key is the bare item index, the same key Load reads for social, regular and
            // video items; the stored value is the ItemState number.
            PlayerPrefs.SetInt(item.index.ToString(), (int)state);

            if (video)
            {
                // Stores one less than the in-memory cost, so 3 becomes 2. Load reads this value
                // back for video items only, and item.cost itself is left unchanged.
                PlayerPrefs.SetInt($"{item.index}Cost", item.cost - 1);
            }
        }

        public static void Load()
        {
            for (int i = 0; i < structure.markers.standart.Count; i++)
            {
                // Standard items keep the state given in the JSON, and index 0 is never added to
                // unlockItems.
                if (structure.markers.standart[i].index == currentItemIndex) current = structure.markers.standart[i];
                if (structure.markers.standart[i].state == ItemState.AVAILABLE && structure.markers.standart[i].index != 0)
                {
                    unlockItems.Add(structure.markers.standart[i]);
                }
            }

            for (int i = 0; i < structure.markers.social.Count; i++)
            {
                // A missing key reads as 0, which is LOCKED.
                structure.markers.social[i].state = (ItemState)PlayerPrefs.GetInt($"{structure.markers.social[i].index}");
                // current ends as the last match found across the four lists; if nothing matches,
                // it keeps its previous value, which is null on first load.
                if (structure.markers.social[i].index == currentItemIndex) current = structure.markers.social[i];
                if (structure.markers.social[i].state == ItemState.AVAILABLE)
                {
                    unlockItems.Add(structure.markers.social[i]);
                }
            }

            for (int i = 0; i < structure.markers.regular.Count; i++)
            {
                structure.markers.regular[i].state = (ItemState)PlayerPrefs.GetInt($"{structure.markers.regular[i].index}");
                if (structure.markers.regular[i].index == currentItemIndex) current = structure.markers.regular[i];
                if (structure.markers.regular[i].state == ItemState.AVAILABLE)
                {
                    unlockItems.Add(structure.markers.regular[i]);
                }
            }

            for (int i = 0; i < structure.markers.video.Count; i++)
            {
                // A saved cost replaces the JSON cost when one is present.
                structure.markers.video[i].cost = PlayerPrefs.GetInt($"{structure.markers.video[i].index}Cost", structure.markers.video[i].cost);
                structure.markers.video[i].state = (ItemState)PlayerPrefs.GetInt($"{structure.markers.video[i].index}");
                if (structure.markers.video[i].index == currentItemIndex) current = structure.markers.video[i];
                if (structure.markers.video[i].state == ItemState.AVAILABLE)
                {
                    unlockItems.Add(structure.markers.video[i]);
                }
            }

            // allItems is ordered standard, social, video, regular, which differs from the load
            // order; ColorsManager keys its lookup by item index, so this order does not affect
            // it.
            allItems.AddRange(structure.markers.standart);
            allItems.AddRange(structure.markers.social);
            allItems.AddRange(structure.markers.video);
            allItems.AddRange(structure.markers.regular);
        }

        public static void OnItemSelected(DBItem item)
        {
            current = item;
            currentItemIndex = item.index;
            PlayerPrefs.SetInt("currentItem", current.index);
        }

        [System.Serializable]
        public class Structure
        {
            public Markers markers;

            [System.Serializable]
            public class Markers
            {
                public List<DBItem> standart;
                public List<DBItem> social;
                public List<DBItem> regular;
                public List<DBItem> video;
            }
        }

        [System.Serializable]
        public class DBItem
        {
            public int index;
            public int cost;
            public string texture;
            public ItemState state;
            public string hat;
            public string inkhex;
        }

        /// <summary>
        /// LOCKED is 0, the value any item gets when it has no saved state.
        /// </summary>
        public enum ItemState
        {
            LOCKED,
            AVAILABLE
        }
    }
}
