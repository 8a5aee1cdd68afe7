// Stand-in for the Unity engine (UnityEngine): rectangles and boxes, written from the project's callers.

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		/// <summary>
		/// A negative width or height gives the smaller and larger edge here, so Contains accepts
		/// flipped rects; Unity's xMin is x and xMax is x + width.
		/// </summary>
		public float xMin { get { return System.Math.Min(x, x + width); } }
		public float yMin { get { return System.Math.Min(y, y + height); } }
		public float xMax { get { return System.Math.Max(x, x + width); } }
		public float yMax { get { return System.Math.Max(y, y + height); } }

		/// <summary>Min edges are inside, max edges outside.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	/// <summary>An axis-aligned box.</summary>
	public struct Bounds
	{
		private Vector3 m_center;
		private Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_extents = size * 0.5f;
		}

		internal static Bounds FromMinMax(Vector3 min, Vector3 max)
		{
			return new Bounds((min + max) * 0.5f, max - min);
		}

		public Vector3 center { get { return m_center; } }
		public Vector3 size { get { return m_extents * 2f; } }
		public Vector3 extents { get { return m_extents; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		/// <summary>Faces count as inside.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>Touching faces count as intersecting.</summary>
		public bool Intersects(Bounds other)
		{
			Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
	}
}
