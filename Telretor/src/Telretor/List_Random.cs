using System.Collections.Generic;

namespace Telretor
{
    /// <summary>
    /// Extended class for List.
    /// It's allow to pick a random element.
    /// </summary>
    public static class List_Random
    {
        /// <summary>
        /// Each element is equally likely. The list must not be empty.
        /// </summary>
        public static T Random<T>(List<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
