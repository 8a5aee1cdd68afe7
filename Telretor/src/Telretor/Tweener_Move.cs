using DG.Tweening;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to tween the local position.
    /// </summary>
    public static class Tweener_Move
    {
        /// <summary>
        /// Moves to an absolute local position.
        /// </summary>
        public static Tween Move(this Node node, double time, double x, double y, double z)
        {
            Vector3 from = Vector3.zero, to = new Vector3((float)x, (float)y, (float)z);

            // The start is read when the tween starts, after the steps before it in a sequence.
            return Tweener.Own(node, DOTween.To(() =>
            {
                from = node.transform.localPosition;
                return 0f;
            }, value => node.transform.localPosition = from + (to - from) * value, 1f, (float)time));
        }

        /// <summary>
        /// Moves by an offset. Each update adds its share of the offset, so moves running side by
        /// side add up.
        /// </summary>
        public static Tween MoveBy(this Node node, double time, double x, double y = 0, double z = 0)
        {
            Vector3 by = new Vector3((float)x, (float)y, (float)z);

            return Tweener.By(node, time, share => node.transform.localPosition += by * share);
        }
    }
}
