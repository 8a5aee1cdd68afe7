/*
 * Extension methods on Node that act on the Unity components of its game object: parent lookup and
 * reparenting, layer, material, sprite and texture. Setters that handle both SpriteRenderer and
 * Image write to each one present, and they do nothing for components that are absent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telretor.Entities
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with parents.
    /// </summary>
    public static class Node_Misc
    {
        /// <summary>
        /// Returns null both at the scene root and when the parent lacks a Node component.
        /// </summary>
        public static Node GetParent(this Node node)
        {
            return node.transform.parent == null ? null : node.transform.parent.GetComponent<Node>();
        }

        /// <summary>
        /// False keeps local values, so the object may visibly move, and a null parent moves the
        /// node to the scene root.
        /// </summary>
        public static void SetParent(this Node node, Node parent, bool worldPositionStays = false)
        {
            node.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
        }

        public static void SetLayer(this Node node, int layer)
        {
            node.gameObject.layer = layer;
        }

        public static void SetMaterial(this Node node, Material material)
        {
            // Applied to both components when both are present.
            if (node.GetComponent<SpriteRenderer>())
            {
                node.GetComponent<SpriteRenderer>().material = material;
            }

            if (node.GetComponent<Image>())
            {
                node.GetComponent<Image>().material = material;
            }
        }

        /// <summary>
        /// A null sprite is ignored, and so is any sprite named "white-square".
        /// </summary>
        public static void SetSprite(this Node node, Sprite sprite)
        {
            if (sprite != null)
            {
                if (sprite.name != "white-square")
                {
                    if (node.GetComponent<SpriteRenderer>())
                    {
                        node.GetComponent<SpriteRenderer>().sprite = sprite;
                    }

                    if (node.GetComponent<Image>())
                    {
                        node.GetComponent<Image>().sprite = sprite;
                    }

                    // Resizes the Image to the sprite's pixel size, which replaces any size set
                    // earlier.
                    if (node.GetComponent<Image>())
                    {
                        node.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
        }

        /// <summary>
        /// Loads from a Resources folder by path. A missing asset or one that is not a sprite
        /// yields null, and the call then changes nothing.
        /// </summary>
        public static void SetSprite(this Node node, string path)
        {
            Sprite sprite = Resources.Load(path, typeof(Sprite)) as Sprite;

            if (sprite != null)
            {
                if (sprite.name != "white-square")
                {
                    if (node.GetComponent<SpriteRenderer>())
                    {
                        node.GetComponent<SpriteRenderer>().sprite = sprite;
                    }

                    if (node.GetComponent<Image>())
                    {
                        node.GetComponent<Image>().sprite = sprite;
                    }

                    if (node.GetComponent<Image>())
                    {
                        node.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
        }

        /// <summary>
        /// Renderer.material gives this renderer its own material instance, so other objects
        /// sharing the material keep their texture.
        /// </summary>
        public static void SetTexture(this Node node, Texture texture)
        {
            if (node.GetComponent<MeshRenderer>())
            {
                node.GetComponent<MeshRenderer>().material.mainTexture = texture;
            }
        }

        /// <summary>
        /// A failed load assigns null as the mainTexture.
        /// </summary>
        public static void SetTexture(this Node node, string path)
        {
            Texture texture = Resources.Load(path, typeof(Texture)) as Texture;

            if (node.GetComponent<MeshRenderer>())
            {
                node.GetComponent<MeshRenderer>().material.mainTexture = texture;
            }
        }
    }
}
