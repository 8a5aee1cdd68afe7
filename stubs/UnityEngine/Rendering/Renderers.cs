// Stand-in for the Unity engine (UnityEngine): renderer components; they hold values and draw nothing.
using System;

namespace UnityEngine
{
	public enum LineAlignment
	{
		View,
		TransformZ,
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;

		[SerializeField]
		private Material m_material;
		// Set once this renderer has a material of its own; a clone starts without.
		[NonSerialized]
		private bool ownMaterial;

		public Material sharedMaterial
		{
			set { m_material = value; ownMaterial = false; }
		}

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					m_material = m_material != null ? new Material(m_material) : new Material(Shader.Find("Standard"));
					ownMaterial = true;
				}
				return m_material;
			}
			set { m_material = value; ownMaterial = true; }
		}

		/// <summary>
		/// The world box around the mesh of this object's MeshFilter (a unit cube when there is
		/// none or it has no vertices), placed by the transform.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				Bounds local = mesh != null && mesh.vertexCount > 0 ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 world = transform.TransformPoint(corner);
					min = Vector3.Min(min, world);
					max = Vector3.Max(max, world);
				}
				return Bounds.FromMinMax(min, max);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	/// <summary>Positions are kept in world space.</summary>
	public class LineRenderer : Renderer
	{
		public float widthMultiplier = 1;
		public int numCapVertices;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public LineAlignment alignment;
		public bool useWorldSpace = true;

		[SerializeField]
		private Vector3[] m_positions = new Vector3[0];

		// Arrays are replaced, never changed in place, so a clone never shares writes with its
		// original.
		public int positionCount
		{
			get { return m_positions.Length; }
			set
			{
				Vector3[] positions = new Vector3[System.Math.Max(0, value)];
				Array.Copy(m_positions, positions, System.Math.Min(m_positions.Length, positions.Length));
				m_positions = positions;
			}
		}

		/// <summary>Fills up to positionCount points; the count does not change.</summary>
		public void SetPositions(Vector3[] positions)
		{
			Vector3[] copy = (Vector3[])m_positions.Clone();
			Array.Copy(positions, copy, System.Math.Min(positions.Length, copy.Length));
			m_positions = copy;
		}

		/// <summary>Copies up to the array's length and returns how many were copied.</summary>
		public int GetPositions(Vector3[] positions)
		{
			int count = System.Math.Min(positions.Length, m_positions.Length);
			Array.Copy(m_positions, positions, count);
			return count;
		}

		public Vector3 GetPosition(int index)
		{
			return m_positions[index];
		}
	}

	public class TrailRenderer : Renderer
	{
		public LineAlignment alignment;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public float time = 5;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}
}
