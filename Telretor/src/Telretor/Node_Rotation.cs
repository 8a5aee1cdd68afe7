using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with the local rotation, as Euler angles in degrees.
    /// </summary>
    public static class Node_Rotation
    {
        public static void SetRotation(this Node node, double x, double y, double z)
        {
            node.transform.localEulerAngles = new Vector3((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// The single-axis setters keep the other two angles.
        /// </summary>
        public static void SetRotationX(this Node node, double x)
        {
            Vector3 angles = node.transform.localEulerAngles;
            node.transform.localEulerAngles = new Vector3((float)x, angles.y, angles.z);
        }

        public static void SetRotationY(this Node node, double y)
        {
            Vector3 angles = node.transform.localEulerAngles;
            node.transform.localEulerAngles = new Vector3(angles.x, (float)y, angles.z);
        }

        public static void SetRotationZ(this Node node, double z)
        {
            Vector3 angles = node.transform.localEulerAngles;
            node.transform.localEulerAngles = new Vector3(angles.x, angles.y, (float)z);
        }

        public static float GetRotationY(this Node node)
        {
            return node.transform.localEulerAngles.y;
        }
    }
}
