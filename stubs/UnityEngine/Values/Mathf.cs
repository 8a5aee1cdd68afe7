// Stand-in for the Unity engine (UnityEngine): float maths and the seedable random source, written from the project's callers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = (float)(180 / System.Math.PI);

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		/// <summary>t is clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
	}

	/// <summary>
	/// One shared xorshift128 sequence: the same seed given to InitState gives the same values.
	/// Without a seed it starts from the clock.
	/// </summary>
	public static class Random
	{
		private static uint s0, s1, s2, s3;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			// Spreads the seed over the four words, which must not all be zero.
			uint v = (uint)seed;
			s0 = v = 1812433253u * (v ^ (v >> 30)) + 1;
			s1 = v = 1812433253u * (v ^ (v >> 30)) + 2;
			s2 = v = 1812433253u * (v ^ (v >> 30)) + 3;
			s3 = 1812433253u * (v ^ (v >> 30)) + 4;
		}

		private static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>0..1, both ends included.</summary>
		public static float value { get { return (Next() >> 8) / 16777215f; } }

		/// <summary>min..max, both ends included; reversed bounds work too.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>min included, max excluded; equal bounds give min.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + Next() % (long)((long)max - min));
			return (int)(min - Next() % (long)((long)min - max));
		}

		/// <summary>Any hue, saturation and value, alpha 1.</summary>
		public static Color ColorHSV()
		{
			float h = value * 6f, s = value, v = value;
			int sector = (int)h % 6;
			float f = h - (int)h, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
			switch (sector)
			{
				case 0: return new Color(v, t, p);
				case 1: return new Color(q, v, p);
				case 2: return new Color(p, v, t);
				case 3: return new Color(p, q, v);
				case 4: return new Color(t, p, v);
				default: return new Color(v, p, q);
			}
		}
	}
}
