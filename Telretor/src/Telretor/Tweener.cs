using System;
using System.Runtime.CompilerServices;

using DG.Tweening;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Base of Node. A node's tweens target it, so they stop, pause and resume together. A step
    /// made by the Tweener_* classes plays by itself, or in turn with the other steps given to
    /// Sequence.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        // Variables -----------------------------------------------------------

        /// <summary>
        /// How a sequence takes the steps it does not append as they are (Delay, Finish, Name,
        /// Loops). Weak, so steps that never go into a sequence are not kept alive.
        /// </summary>
        private static readonly ConditionalWeakTable<Tween, Action<DG.Tweening.Sequence>> steps = new ConditionalWeakTable<Tween, Action<DG.Tweening.Sequence>>();

        // Sequences -----------------------------------------------------------

        /// <summary>
        /// Plays the steps one after another. A Name step names the whole sequence and a Loops step
        /// makes it loop forever, wherever they stand. Sequences of one node run side by side.
        /// </summary>
        public DG.Tweening.Sequence Sequence(params Tween[] tweens)
        {
            DG.Tweening.Sequence sequence = DOTween.Sequence();

            foreach (Tween tween in tweens)
            {
                Action<DG.Tweening.Sequence> append;

                // Once in the sequence, a step no longer plays by itself, nor belongs to its node.
                if (steps.TryGetValue(tween, out append))
                {
                    tween.Kill();
                    append(sequence);
                }
                else
                {
                    sequence.Append(tween.SetTarget(null));
                }
            }

            return sequence.SetTarget(this);
        }

        // Control -------------------------------------------------------------

        /// <summary>
        /// Names are shared by all nodes, as DOTween ids are: this kills every sequence with that
        /// name, without running its Finish steps.
        /// </summary>
        public void StopTween(string name)
        {
            DOTween.Kill(name);
        }

        /// <summary>
        /// Stops the node's sequences and the steps playing by themselves. With complete, each one
        /// jumps to its end first, running the Finish steps left.
        /// </summary>
        public void StopTweens(bool complete)
        {
            DOTween.Kill(this, complete);
        }

        public void PauseTweens()
        {
            DOTween.Pause(this);
        }

        public void ResumeTweens()
        {
            DOTween.Play(this);
        }

        /// <summary>
        /// Sets the time scale of every sequence with that name; 2 plays it twice as fast.
        /// </summary>
        public void SetTweenSpeed(string name, float speed)
        {
            foreach (Tween tween in DOTween.TweensById(name))
            {
                tween.timeScale = speed;
            }
        }

        // Steps ---------------------------------------------------------------

        /// <summary>
        /// Gives a step made for node to it: the step plays by itself and stops with the node's
        /// tweens, until a sequence takes it, as it is or through append.
        /// </summary>
        internal static Tween Own(Node node, Tween tween, Action<DG.Tweening.Sequence> append = null)
        {
            if (append != null)
            {
                steps.Add(tween, append);
            }

            return tween.SetTarget(node);
        }

        /// <summary>
        /// A step that hands each update its share of the way, so steps running side by side add
        /// up.
        /// </summary>
        internal static Tween By(Node node, double time, Action<float> share)
        {
            float done = 0f;

            return Own(node, DOTween.To(() =>
            {
                done = 0f;
                return 0f;
            }, value =>
            {
                share(value - done);
                done = value;
            }, 1f, (float)time));
        }

        // Shortcuts -----------------------------------------------------------

        public static Tween Delay(Node node, double time)
        {
            return Tweener_Delay.Delay(node, time);
        }

        public static Tween Finish(Node node, Action action)
        {
            return Tweener_Misc.Finish(node, action);
        }

        public static Tween Name(Node node, string name)
        {
            return Tweener_Misc.Name(node, name);
        }

        public static Tween Scale(Node node, double time, double scale)
        {
            return Tweener_Scale.Scale(node, time, scale);
        }

        public static Tween Move(Node node, double time, double x, double y, double z)
        {
            return Tweener_Move.Move(node, time, x, y, z);
        }

        public static Tween MoveBy(Node node, double time, double x, double y, double z = 0)
        {
            return Tweener_Move.MoveBy(node, time, x, y, z);
        }

        public static Tween Fade(Node node, double time, double fade)
        {
            return Tweener_Color.Fade(node, time, fade);
        }
    }
}
