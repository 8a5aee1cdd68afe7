using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with camera-component.
    /// </summary>
    public static class Node_Camera
    {
        /// <summary>
        /// Needs a Camera component on the same object. The value is the vertical field of view in
        /// degrees.
        /// </summary>
        public static void SetField(this Node node, double value)
        {
            node.GetComponent<Camera>().fieldOfView = (float)value;
        }

        /// <summary>
        /// A non-null texture redirects rendering away from the screen; null renders to the screen
        /// again.
        /// </summary>
        public static void SetRenderTexture(this Node node, RenderTexture texture)
        {
            node.GetComponent<Camera>().targetTexture = texture;
        }
    }
}
