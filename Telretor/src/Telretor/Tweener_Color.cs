using DG.Tweening;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to tween the color and the fade. Inside this class a bare Color is the method,
    /// so the type is written UnityEngine.Color.
    /// </summary>
    public static class Tweener_Color
    {
        /// <summary>
        /// Tints what Node_Color.SetColor tints, and also both ends of a LineRenderer, which starts
        /// from the line's start colour.
        /// </summary>
        public static Tween Color(this Node node, double time, UnityEngine.Color color)
        {
            LineRenderer line = node.GetComponent<LineRenderer>();
            UnityEngine.Color from = color;

            // The start is read when the tween starts, after the steps before it in a sequence.
            return Tweener.Own(node, DOTween.To(() =>
            {
                from = line ? line.startColor : node.GetColor();
                return 0f;
            }, value =>
            {
                UnityEngine.Color current = UnityEngine.Color.Lerp(from, color, value);

                node.SetColor(current);

                if (line)
                {
                    line.startColor = current;
                    line.endColor = current;
                }
            }, 1f, (float)time));
        }

        /// <summary>
        /// Tweens the alpha from Node_Color.GetFade to fade through Node_Color.SetFade.
        /// </summary>
        public static Tween Fade(this Node node, double time, double fade)
        {
            float from = 0f;

            return Tweener.Own(node, DOTween.To(() =>
            {
                from = node.GetFade();
                return 0f;
            }, value => node.SetFade(from + ((float)fade - from) * value), 1f, (float)time));
        }
    }
}
