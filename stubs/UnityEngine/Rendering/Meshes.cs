// Stand-in for the Unity engine (UnityEngine): meshes as vertex data, and the component holding one.

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Color[] m_colors = new Color[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			this.name = source.name + " Instance";
			m_vertices = source.m_vertices;
			m_colors = source.m_colors;
		}

		internal int vertexCount { get { return m_vertices.Length; } }

		// Arrays are copied in and out, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public Color[] colors { set { m_colors = (Color[])(value ?? new Color[0]).Clone(); } }

		/// <summary>The box around the vertices, in the mesh's own space.</summary>
		public Bounds bounds
		{
			get
			{
				if (m_vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = m_vertices[0], max = m_vertices[0];
				foreach (Vector3 v in m_vertices)
				{
					min = Vector3.Min(min, v);
					max = Vector3.Max(max, v);
				}
				return Bounds.FromMinMax(min, max);
			}
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_mesh;
		// Set once this filter has a mesh of its own; a clone starts without.
		[System.NonSerialized]
		private bool ownMesh;

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set { m_mesh = value; ownMesh = false; }
		}

		/// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownMesh)
				{
					m_mesh = m_mesh != null ? new Mesh(m_mesh) : new Mesh();
					ownMesh = true;
				}
				return m_mesh;
			}
			set { m_mesh = value; ownMesh = true; }
		}
	}
}
