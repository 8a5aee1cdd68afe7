using DG.Tweening;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to tween the local rotation.
    /// </summary>
    public static class Tweener_Rotate
    {
        /// <summary>
        /// Turns by the given degrees around the local axes. Each update adds its share, so a
        /// looping turn of 360 spins on without a jump.
        /// </summary>
        public static Tween RotateBy(this Node node, double time, double x, double y, double z = 0)
        {
            Vector3 by = new Vector3((float)x, (float)y, (float)z);

            return Tweener.By(node, time, share =>
            {
                Vector3 step = by * share;
                node.transform.Rotate(step.x, step.y, step.z);
            });
        }
    }
}
