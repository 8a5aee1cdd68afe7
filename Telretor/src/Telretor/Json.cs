using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Reads data shipped as a text asset in a Resources folder.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// The name is the asset's path without extension, e.g. "structure.store" for
        /// Resources/structure.store.json.
        /// </summary>
        public static T Get<T>(string name)
        {
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>(name).text);
        }
    }
}
