using DG.Tweening;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to wait in a sequence.
    /// </summary>
    public static class Tweener_Delay
    {
        /// <summary>
        /// Time is in seconds. In a sequence it holds back the steps after it.
        /// </summary>
        public static Tween Delay(this Node node, double time)
        {
            return Tweener.Own(node, DOTween.Sequence().AppendInterval((float)time), sequence => sequence.AppendInterval((float)time));
        }
    }
}
