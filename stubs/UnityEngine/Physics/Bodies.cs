// Stand-in for the Unity engine (UnityEngine): colliders, bodies and joints, moved by the plain Physics step.

namespace UnityEngine
{
	/// <summary>A unit cube around the transform, unless a subclass gives another box.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// <summary>The world box: the local box scaled by lossyScale at the position; rotation is ignored.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(LocalSize, scale);
				return new Bounds(transform.position + Vector3.Scale(LocalCenter, scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}

		/// <summary>The Rigidbody on this object or the nearest parent having one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>What OnCollisionEnter receives: the other side of the contact.</summary>
	public class Collision
	{
		internal Collision(Collider other)
		{
			collider = other;
		}

		public Collider collider { get; }
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>Units per second.</summary>
		public Vector3 velocity;
		/// <summary>Radians per second around each world axis.</summary>
		public Vector3 angularVelocity;
	}

	/// <summary>Holds this object's body at the connected body's position.</summary>
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class ConfigurableJoint : Joint
	{
	}

	public class SpringJoint : Joint
	{
	}
}
