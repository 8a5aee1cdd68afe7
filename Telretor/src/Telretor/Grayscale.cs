/*
 * Full-screen effect that passes frames through a grayscale shader material at the current
 * intensity, or copies them unchanged at zero, and can tween that intensity over time.
 */
using UnityEngine;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Telretor
{
	namespace Post
	{
		[ExecuteInEditMode]
		public class Grayscale : MonoBehaviour
		{
			[Header("Post processing settings")]
			[Range(0, 1)]
			public float intensity;

			protected Material material;

			protected void Awake()
			{
				this.material = new Material(Shader.Find("Telretor/PostProcessing/Grayscale"));
			}

			protected void OnDestroy()
			{
				Destroy(this.material);
			}

			protected void OnRenderImage(RenderTexture source, RenderTexture destination)
			{
				if (this.intensity == 0)
				{
					Graphics.Blit(source, destination);
				}
				else
				{
					material.SetFloat("intensity", this.intensity);

					Graphics.Blit(source, destination, material);
				}
			}

			public void Animate(double time, double intensity)
			{
				// Tweens the field, not the same-named parameter, from its current value to the
				// target; for example, Animate(0.5, 1) starting from 0 reaches 1 after half a
				// second.
				DOTween.To(delegate(float value) { this.intensity = value; }, this.intensity, (float) intensity, (float) time);
			}
		}
	}
}
