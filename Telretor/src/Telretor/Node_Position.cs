/*
 * Extension methods that read and write a Node's position relative to its parent through
 * transform.localPosition, taking doubles and narrowing them to float. A single-axis setter reads
 * localPosition, builds a new Vector3 and assigns it back, because the property returns a copy
 * whose fields cannot be set in place.
 */
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with the local position.
    /// </summary>
    public static class Node_Position
    {
        public static void SetPosition(this Node node, Vector3 position)
        {
            node.transform.localPosition = position;
        }

        public static void SetPosition(this Node node, double x, double y, double z)
        {
            // Each double is cast to float, so only float precision is kept.
            node.transform.localPosition = new Vector3((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// The single-axis setters keep the other two axes.
        /// </summary>
        public static void SetPositionX(this Node node, double x)
        {
            Vector3 position = node.transform.localPosition;
            node.transform.localPosition = new Vector3((float)x, position.y, position.z);
        }

        public static void SetPositionY(this Node node, double y)
        {
            Vector3 position = node.transform.localPosition;
            node.transform.localPosition = new Vector3(position.x, (float)y, position.z);
        }

        public static void SetPositionZ(this Node node, double z)
        {
            Vector3 position = node.transform.localPosition;
            node.transform.localPosition = new Vector3(position.x, position.y, (float)z);
        }

        public static Vector3 GetPosition(this Node node)
        {
            return node.transform.localPosition;
        }

        /// <summary>
        /// Only X and Z have single-axis getters; Y is read through GetPosition.
        /// </summary>
        public static float GetPositionX(this Node node)
        {
            return node.transform.localPosition.x;
        }

        public static float GetPositionZ(this Node node)
        {
            return node.transform.localPosition.z;
        }
    }
}
