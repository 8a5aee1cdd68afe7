using System;

using DG.Tweening;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to tween the local scale to an absolute target.
    /// </summary>
    public static class Tweener_Scale
    {
        /// <summary>
        /// Time is the duration in seconds; the scale is set on all three axes.
        /// </summary>
        public static Tween Scale(this Node node, double time, double scale)
        {
            return To(node, time, from => new Vector3((float)scale, (float)scale, (float)scale));
        }

        /// <summary>
        /// Scales x and y only; z keeps the value it has when the tween starts.
        /// </summary>
        public static Tween Scale(this Node node, double time, double x, double y)
        {
            return To(node, time, from => new Vector3((float)x, (float)y, from.z));
        }

        private static Tween To(Node node, double time, Func<Vector3, Vector3> target)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;

            // The start is read when the tween starts, after the steps before it in a sequence.
            return Tweener.Own(node, DOTween.To(() =>
            {
                from = node.transform.localScale;
                to = target(from);
                return 0f;
            }, value => node.transform.localScale = from + (to - from) * value, 1f, (float)time));
        }
    }
}
