/*
 * Full-screen image effect: each rendered frame is copied unchanged when radius is zero, and
 * otherwise drawn through a material built from a blur shader with the three slider values set on
 * it. The material is created in Awake and released in OnDestroy.
 */
using UnityEngine;

namespace Telretor
{
	namespace Post
	{
		[ExecuteInEditMode]
		public class Blur : MonoBehaviour
		{
			[Header("Post processing settings")]
			[Range(0, 1)]
			public float horizontalStep;
			[Range(0, 1)]
			public float verticalStep;
			[Range(0, 1)]
			public float radius;

			protected Material material;

			protected void Awake()
			{
				this.material = new Material(Shader.Find("Telretor/PostProcessing/Blur"));
			}

			protected void OnDestroy()
			{
				Destroy(this.material);
			}

			protected void OnRenderImage(RenderTexture source, RenderTexture destination)
			{
				if (radius == 0)
				{
					Graphics.Blit(source, destination);
				}
				else
				{
					material.SetFloat("horizontalStep", horizontalStep);
					material.SetFloat("verticalStep", verticalStep);
					material.SetFloat("radius", radius);

					Graphics.Blit(source, destination, material);
				}
			}
		}
	}
}
