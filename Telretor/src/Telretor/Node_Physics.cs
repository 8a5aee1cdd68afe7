using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with the Rigidbody. A node without one is left alone, and reads
    /// as still.
    /// </summary>
    public static class Node_Physics
    {
        public static Vector3 GetVelocity(this Node node)
        {
            Rigidbody body = node.GetComponent<Rigidbody>();

            return body ? body.velocity : Vector3.zero;
        }

        public static void SetVelocity(this Node node, Vector3 velocity)
        {
            Rigidbody body = node.GetComponent<Rigidbody>();

            if (body)
            {
                body.velocity = velocity;
            }
        }

        public static Vector3 GetAngularVelocity(this Node node)
        {
            Rigidbody body = node.GetComponent<Rigidbody>();

            return body ? body.angularVelocity : Vector3.zero;
        }

        public static void SetAngularVelocity(this Node node, Vector3 velocity)
        {
            Rigidbody body = node.GetComponent<Rigidbody>();

            if (body)
            {
                body.angularVelocity = velocity;
            }
        }

        public static void ResetVelocity(this Node node)
        {
            node.SetVelocity(Vector3.zero);
            node.SetAngularVelocity(Vector3.zero);
        }

        /// <summary>
        /// Without simulation the body is kinematic: physics no longer moves it.
        /// </summary>
        public static void SetSimulate(this Node node, bool simulate)
        {
            Rigidbody body = node.GetComponent<Rigidbody>();

            if (body)
            {
                body.isKinematic = !simulate;
            }
        }
    }
}
