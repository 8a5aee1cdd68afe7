// Stand-in for the Unity engine (UnityEngine): materials, shaders and blits; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		private Shader(string name)
		{
			this.name = name;
		}

		/// <summary>Every name is found; the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			lock (shaders)
			{
				if (!shaders.TryGetValue(name, out Shader shader))
				{
					shaders[name] = shader = new Shader(name);
				}
				return shader;
			}
		}
	}

	/// <summary>Named colour and float properties; "_Color" is the main colour (white until set).</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Shader shader;
		public Texture mainTexture;

		public Material(Shader shader)
		{
			this.shader = shader;
			this.name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			this.shader = source.shader;
			this.mainTexture = source.mainTexture;
			this.name = source.name + " (Instance)";
			this.colors = new Dictionary<string, Color>(source.colors);
			this.floats = new Dictionary<string, float>(source.floats);
		}

		public Color color
		{
			get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Copies source's pixels into dest, scaled by nearest pixel; the material's shader is not
		/// run. A null dest is the screen, which is not kept.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source == null || dest == null || source.width == 0 || source.height == 0) return;
			for (int y = 0; y < dest.height; y++)
			{
				for (int x = 0; x < dest.width; x++)
				{
					dest.pixels[y * dest.width + x] = source.pixels[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
				}
			}
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Blit(source, dest);
		}
	}
}
