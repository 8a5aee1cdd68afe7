using System;

using DG.Tweening;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to call back, name and loop a sequence.
    /// </summary>
    public static class Tweener_Misc
    {
        /// <summary>
        /// Runs the action when the sequence reaches this step.
        /// </summary>
        public static Tween Finish(this Node node, Action action)
        {
            return Tweener.Own(node, DOTween.Sequence().AppendCallback(() => action()), sequence => sequence.AppendCallback(() => action()));
        }

        /// <summary>
        /// Names the whole sequence, for StopTween and SetTweenSpeed. Alone it does nothing.
        /// </summary>
        public static Tween Name(this Node node, string name)
        {
            return Tweener.Own(node, DOTween.Sequence(), sequence => sequence.SetId(name));
        }

        /// <summary>
        /// Makes the whole sequence start over each time it ends, for as long as it lives.
        /// </summary>
        public static Tween Loops(this Node node)
        {
            return Tweener.Own(node, DOTween.Sequence(), sequence => sequence.SetLoops(-1));
        }
    }
}
