/*
 * Reads and writes color and alpha on whatever renderer, UI graphic, text or camera component a
 * node carries. Each public entry point checks component types in a fixed order and delegates to a
 * per-component overload. The getters return from the first match, SetColor writes to every match,
 * and SetFade writes to the first match only. The checking orders differ between methods, so on a
 * node with several such components a getter may read a different component than the setter wrote.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with color.
    /// </summary>
    public static class Node_Color
    {
        /// <summary>
        /// Checks Text, Camera, Image, SpriteRenderer, then MeshRenderer. A node with both a Camera
        /// and an Image reports the camera's background color.
        /// </summary>
        public static Color GetColor(this Node node)
        {
            if (node.GetComponent<Text>())
            {
                return node.GetComponent<Text>().color;
            }

            if (node.GetComponent<Camera>())
            {
                return node.GetComponent<Camera>().backgroundColor;
            }

            if (node.GetComponent<Image>())
            {
                return node.GetComponent<Image>().color;
            }

            if (node.GetComponent<SpriteRenderer>())
            {
                return node.GetComponent<SpriteRenderer>().color;
            }

            if (node.GetComponent<MeshRenderer>())
            {
                return node.GetComponent<MeshRenderer>().material.color;
            }

            // Opaque black when no supported component is found. TextMesh is not read here, even
            // though SetColor writes it.
            return new Color(0, 0, 0);
        }

        /// <summary>
        /// Alpha defaults to fully opaque, and the values are cast to float without clamping.
        /// </summary>
        public static void SetColor(this Node node, double r, double g, double b, double a = 1f)
        {
            node.SetColor(new Color((float)r, (float)g, (float)b, (float)a));
        }

        /// <summary>
        /// Applies to every supported component present, alpha included, so this also replaces any
        /// earlier fade on each of them.
        /// </summary>
        public static void SetColor(this Node node, Color color)
        {
            if (node.GetComponent<SpriteRenderer>())
            {
                node.SetColor(node.GetComponent<SpriteRenderer>(), color);
            }

            if (node.GetComponent<Image>())
            {
                node.SetColor(node.GetComponent<Image>(), color);
            }

            if (node.GetComponent<MeshRenderer>())
            {
                node.SetColor(node.GetComponent<MeshRenderer>(), color);
            }

            if (node.GetComponent<Text>())
            {
                node.SetColor(node.GetComponent<Text>(), color);
            }

            if (node.GetComponent<TextMesh>())
            {
                node.SetColor(node.GetComponent<TextMesh>(), color);
            }

            if (node.GetComponent<Camera>())
            {
                node.SetColor(node.GetComponent<Camera>(), color);
            }
        }

        public static void SetColor(this Node node, Camera component, Color color)
        {
            component.backgroundColor = color;
        }

        public static void SetColor(this Node node, SpriteRenderer component, Color color)
        {
            component.color = color;
        }

        public static void SetColor(this Node node, Image component, Color color)
        {
            component.color = color;
        }

        /// <summary>
        /// Writes through Renderer.material, which gives this renderer its own material instance.
        /// </summary>
        public static void SetColor(this Node node, MeshRenderer component, Color color)
        {
            component.material.color = color;
        }

        public static void SetColor(this Node node, Text component, Color color)
        {
            component.color = color;
        }

        public static void SetColor(this Node node, TextMesh component, Color color)
        {
            component.color = color;
        }

        /// <summary>
        /// Checks SpriteRenderer, Image, MeshRenderer, CanvasGroup, Text, then TextMesh, and
        /// returns the first alpha it finds, or 0 when none is present.
        /// </summary>
        public static float GetFade(this Node node)
        {
            if (node.GetComponent<SpriteRenderer>())
            {
                return node.GetFade(node.GetComponent<SpriteRenderer>());
            }

            if (node.GetComponent<Image>())
            {
                return node.GetFade(node.GetComponent<Image>());
            }

            if (node.GetComponent<MeshRenderer>())
            {
                return node.GetFade(node.GetComponent<MeshRenderer>());
            }

            if (node.GetComponent<CanvasGroup>())
            {
                return node.GetFade(node.GetComponent<CanvasGroup>());
            }

            if (node.GetComponent<Text>())
            {
                return node.GetFade(node.GetComponent<Text>());
            }

            if (node.GetComponent<TextMesh>())
            {
                return node.GetFade(node.GetComponent<TextMesh>());
            }

            return 0;
        }

        public static float GetFade(this Node node, SpriteRenderer component)
        {
            return component.color.a;
        }

        public static float GetFade(this Node node, Image component)
        {
            return component.color.a;
        }

        public static float GetFade(this Node node, TextMesh component)
        {
            return component.color.a;
        }

        public static float GetFade(this Node node, Text component)
        {
            return component.color.a;
        }

        public static float GetFade(this Node node, MeshRenderer component)
        {
            return component.material.color.a;
        }

        public static float GetFade(this Node node, CanvasGroup component)
        {
            return component.alpha;
        }

        /// <summary>
        /// Checks CanvasGroup first and stops at the first match. Example: on a node with a
        /// CanvasGroup and an Image at alpha 1, SetFade(0.5) sets the group alpha to 0.5, while
        /// GetFade still returns the Image's 1.
        /// </summary>
        public static void SetFade(this Node node, double fade)
        {
            if (node.GetComponent<CanvasGroup>())
            {
                node.SetFade(node.GetComponent<CanvasGroup>(), fade);
                return;
            }

            if (node.GetComponent<SpriteRenderer>())
            {
                node.SetFade(node.GetComponent<SpriteRenderer>(), fade);
                return;
            }

            if (node.GetComponent<Image>())
            {
                node.SetFade(node.GetComponent<Image>(), fade);
                return;
            }

            if (node.GetComponent<MeshRenderer>())
            {
                node.SetFade(node.GetComponent<MeshRenderer>(), fade);
                return;
            }

            if (node.GetComponent<Text>())
            {
                node.SetFade(node.GetComponent<Text>(), fade);
                return;
            }

            if (node.GetComponent<TextMesh>())
            {
                node.SetFade(node.GetComponent<TextMesh>(), fade);
                return;
            }
        }

        /// <summary>
        /// Replaces only alpha and keeps the current RGB. The value is cast to float and not
        /// clamped here.
        /// </summary>
        public static void SetFade(this Node node, SpriteRenderer component, double fade)
        {
            component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
        }

        public static void SetFade(this Node node, Image component, double fade)
        {
            component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
        }

        public static void SetFade(this Node node, TextMesh component, double fade)
        {
            component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
        }

        public static void SetFade(this Node node, Text component, double fade)
        {
            component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
        }

        /// <summary>
        /// Reads and writes through Renderer.material, which gives this renderer its own material
        /// instance.
        /// </summary>
        public static void SetFade(this Node node, MeshRenderer component, double fade)
        {
            component.material.color = new Color(component.material.color.r, component.material.color.g, component.material.color.b, (float)fade);
        }

        /// <summary>
        /// CanvasGroup alpha multiplies into every graphic beneath the group instead of changing
        /// their own colors.
        /// </summary>
        public static void SetFade(this Node node, CanvasGroup component, double fade)
        {
            component.alpha = (float)fade;
        }
    }
}
