/*
 * Shows or hides a node's game object in the editor's Hierarchy window by changing its hide flags.
 */
using UnityEngine;

namespace Telretor.Entities
{
    public static class Node_Hierarchy
    {
        public static void ShowInHierarchy(this Node node)
        {
            node.gameObject.hideFlags = HideFlags.None;
        }

        public static void HideInHierarchy(this Node node)
        {
            node.gameObject.hideFlags = HideFlags.HideInHierarchy;
        }
    }
}
