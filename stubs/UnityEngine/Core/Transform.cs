// Stand-in for the Unity engine: Transform and RectTransform, written from the callers in this repository.

using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale relative to the parent; enumerating it yields the direct children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		private Vector3 localPositionValue = Vector3.zero;
		private Quaternion localRotationValue = Quaternion.identity;
		private Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		#region Local and world values

		public Vector3 localPosition
		{
			get { return this.localPositionValue; }
			set { this.localPositionValue = value; }
		}

		public Vector3 localScale
		{
			get { return this.localScaleValue; }
			set { this.localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return this.localRotationValue.eulerAngles; }
			set { this.localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return this.parentRef == null ? this.localPositionValue : this.parentRef.TransformPoint(this.localPositionValue); }
			set { this.localPositionValue = this.parentRef == null ? value : this.parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return this.parentRef == null ? this.localRotationValue : this.parentRef.rotation * this.localRotationValue; }
			set { this.localRotationValue = this.parentRef == null ? value : Quaternion.Inverse(this.parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			// Write-only in this stub, whereas Unity's Transform.eulerAngles can also be read.
			set { this.rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The product of the local scales up the hierarchy (rotation ignored).
		/// </summary>
		public Vector3 lossyScale
		{
			get { return this.parentRef == null ? this.localScaleValue : Scale(this.localScaleValue, this.parentRef.lossyScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = this.localPositionValue + this.localRotationValue * Scale(this.localScaleValue, point);
			return this.parentRef == null ? local : this.parentRef.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = this.parentRef == null ? point : this.parentRef.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(this.localRotationValue) * (local - this.localPositionValue);
			return new Vector3(Divide(unrotated.x, this.localScaleValue.x), Divide(unrotated.y, this.localScaleValue.y), Divide(unrotated.z, this.localScaleValue.z));
		}

		/// <summary>
		/// Rotates by Euler angles in local space.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			this.localRotationValue = this.localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		private static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static float Divide(float value, float by)
		{
			return by == 0 ? 0 : value / by;
		}

		#endregion

		#region Hierarchy

		public Transform parent
		{
			get { return this.parentRef; }
			set { this.SetParent(value, true); }
		}

		public int childCount
		{
			get { return this.children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws a UnityException reporting the child out of bounds.
			return this.children[index];
		}

		public void SetParent(Transform parent)
		{
			this.SetParent(parent, true);
		}

		/// <summary>
		/// With worldPositionStays the world position, rotation and scale are kept, else the local ones.
		/// Activation changes that follow run OnEnable / OnDisable.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (!parent)
			{
				parent = null;
			}

			if (parent == this.parentRef)
			{
				return;
			}

			Vector3 worldPosition = this.position, worldScale = this.lossyScale;
			Quaternion worldRotation = this.rotation;

			if (this.parentRef != null)
			{
				this.parentRef.children.Remove(this);
			}

			this.parentRef = parent;

			if (parent != null)
			{
				parent.children.Add(this);
			}

			if (worldPositionStays)
			{
				this.position = worldPosition;
				this.rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				this.localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}

			if (parent != null && parent.owner.isAsset && !this.owner.isAsset)
			{
				Engine.MarkAsset(this.owner);
			}

			Engine.Refresh(this.owner);
		}

		public void SetSiblingIndex(int index)
		{
			// A root Transform is left where it is in this stub, whereas Unity reorders it among
			// the scene's root objects.
			if (this.parentRef != null)
			{
				List<Transform> siblings = this.parentRef.children;
				siblings.Remove(this);
				siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(this.children).GetEnumerator();
		}

		#endregion

		internal virtual void CopyFrom(Transform source)
		{
			this.localPositionValue = source.localPositionValue;
			this.localRotationValue = source.localRotationValue;
			this.localScaleValue = source.localScaleValue;
		}

		/// <summary>
		/// Takes the place of another Transform (a RectTransform replacing the plain one).
		/// </summary>
		internal void Adopt(Transform old)
		{
			this.CopyFrom(old);
			this.parentRef = old.parentRef;

			if (this.parentRef != null)
			{
				this.parentRef.children[this.parentRef.children.IndexOf(old)] = this;
			}

			foreach (Transform child in old.children)
			{
				child.parentRef = this;
				this.children.Add(child);
			}

			old.children.Clear();
		}
	}

	/// <summary>
	/// A UI Transform; anchoredPosition is the local x/y (anchors at the parent's pivot).
	/// </summary>
	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(this.localPosition.x, this.localPosition.y); }
			set { this.localPosition = new Vector3(value.x, value.y, this.localPosition.z); }
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		internal override void CopyFrom(Transform source)
		{
			base.CopyFrom(source);
			RectTransform rect = source as RectTransform;

			if (rect != null)
			{
				this.sizeDelta = rect.sizeDelta;
			}
		}
	}
}
