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
            float done = 0f;

            return Tweener.Own(node, DOTween.To(() =>
            {
                done = 0f;
                return 0f;
            }, value =>
            {
                Vector3 step = by * (value - done);
                node.transform.Rotate(step.x, step.y, step.z);
                done = value;
            }, 1f, (float)time));
        }
    }
}
