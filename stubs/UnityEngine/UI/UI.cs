// Stand-in for the Unity engine (UnityEngine.UI): UI components that hold their values; nothing is drawn.

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		[SerializeField]
		private float m_fillAmount = 1;

		/// <summary>Clamped to 0..1.</summary>
		public float fillAmount
		{
			set { m_fillAmount = Mathf.Clamp01(value); }
		}

		/// <summary>Sizes the RectTransform to the sprite's pixel rectangle.</summary>
		public void SetNativeSize()
		{
			RectTransform rect = transform as RectTransform;
			if (sprite != null && rect != null)
			{
				rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
			}
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class RawImage : Graphic
	{
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class ScrollRect : MonoBehaviour
	{
		/// <summary>Units per second the content drifts by inertia; set and read by the code.</summary>
		public Vector2 velocity;
	}
}
