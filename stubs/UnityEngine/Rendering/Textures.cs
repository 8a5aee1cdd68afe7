// Stand-in for the Unity engine (UnityEngine): textures as plain pixel buffers, with a real PNG encoder.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>Pixels row by row from the bottom-left corner.</summary>
	public class Texture : Object
	{
		internal readonly Color32[] pixels;

		public int width { get; }
		public int height { get; }

		internal Texture(int width, int height)
		{
			this.width = width;
			this.height = height;
			this.pixels = new Color32[width * height];
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>The texture ReadPixels reads from.</summary>
		public static RenderTexture active;

		/// <summary>
		/// Depth sets the depth buffer's bits in Unity; here it is ignored and only colour pixels
		/// exist.
		/// </summary>
		public RenderTexture(int width, int height, int depth) : base(width, height)
		{
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height)
		{
		}

		/// <summary>Copies the source rectangle of RenderTexture.active to (destX, destY); outside parts are skipped.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			// With no active RenderTexture this stub copies nothing, whereas Unity reads from the
			// screen instead.
			if (from == null) return;
			int sx = (int)source.x, sy = (int)source.y;
			for (int j = 0; j < (int)source.height; j++)
			{
				for (int i = 0; i < (int)source.width; i++)
				{
					int fx = sx + i, fy = sy + j, tx = destX + i, ty = destY + j;
					if (fx >= 0 && fy >= 0 && fx < from.width && fy < from.height && tx >= 0 && ty >= 0 && tx < width && ty < height)
					{
						pixels[ty * width + tx] = from.pixels[fy * from.width + fx];
					}
				}
			}
		}

		/// <summary>Nothing to upload: the buffer is the texture.</summary>
		public void Apply()
		{
		}

		/// <summary>An 8-bit RGBA PNG of the buffer, top row first.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 4];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					zlib.Write(row, 0, row.Length);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			var buffer = new byte[12 + data.Length];
			BigEndian(buffer, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
			data.CopyTo(buffer, 8);
			BigEndian(buffer, 8 + data.Length, Crc32(buffer, 4, 4 + data.Length));
			png.Write(buffer, 0, buffer.Length);
		}

		private static void BigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint Crc32(byte[] buffer, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= buffer[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return ~crc;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		private Sprite()
		{
		}

		/// <summary>A sprite showing the rect (in pixels) of texture.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// Only the rect is kept; the texture and pivot are ignored, whereas a Unity sprite
			// carries both.
			return new Sprite { rect = rect };
		}
	}
}
