// Stand-in for the Unity engine (UnityEngine): camera, fog settings and canvas groups; nothing is drawn.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public float fieldOfView = 60;
		public float farClipPlane = 1000;
		public RenderTexture targetTexture;

		/// <summary>
		/// Scene geometry is not drawn: a render into targetTexture only clears it to
		/// backgroundColor.
		/// </summary>
		public void Render()
		{
			if (targetTexture == null) return;
			Color32 clear = backgroundColor;
			for (int i = 0; i < targetTexture.pixels.Length; i++)
			{
				targetTexture.pixels[i] = clear;
			}
		}
	}

	public static class RenderSettings
	{
		public static float fogDensity;
		public static float fogEndDistance = 300;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}
