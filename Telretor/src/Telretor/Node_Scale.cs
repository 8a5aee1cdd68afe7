using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with the local scale.
    /// </summary>
    public static class Node_Scale
    {
        public static void SetScale(this Node node, double scale)
        {
            node.transform.localScale = new Vector3((float)scale, (float)scale, (float)scale);
        }

        public static void SetScaleX(this Node node, double x)
        {
            Vector3 scale = node.transform.localScale;
            node.transform.localScale = new Vector3((float)x, scale.y, scale.z);
        }
    }
}
