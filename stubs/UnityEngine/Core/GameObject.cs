// Stand-in for the Unity engine: UnityEngine.GameObject, written from the callers in this repository.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A named holder of components with a Transform; lifecycle messages follow its activation in the hierarchy.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformRef;
		internal bool activeSelfValue = true;
		internal bool isAsset;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			this.transformRef = new Transform();
			this.transformRef.owner = this;
			this.components.Add(this.transformRef);
			Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return this.transformRef; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return this.activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get { return this.activeSelfValue && (this.transformRef.parentRef == null || this.transformRef.parentRef.owner.activeInHierarchy); }
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		/// <summary>
		/// Runs OnEnable/OnDisable (and Awake the first time) on the hierarchy whose activation changes.
		/// </summary>
		public void SetActive(bool value)
		{
			if (this.activeSelfValue != value)
			{
				this.activeSelfValue = value;
				Engine.Refresh(this);
			}
		}

		/// <summary>
		/// An active scene object (not an asset) of that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed && !go.isAsset && go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}

			return null;
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T) this.AddComponent(typeof(T));
		}

		/// <summary>
		/// On an active scene object the component gets Awake and OnEnable at once.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component component = this.Attach(type);
			Engine.Refresh(component);
			return component;
		}

		/// <summary>
		/// Creates and attaches a component without any message. A RectTransform replaces the Transform.
		/// </summary>
		internal Component Attach(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(this.transformRef))
				{
					Transform fresh = (Transform) Activator.CreateInstance(type, true);
					fresh.owner = this;
					fresh.Adopt(this.transformRef);
					this.transformRef.destroyed = true;
					this.components[0] = this.transformRef = fresh;
				}

				return this.transformRef;
			}

			Component component = (Component) Activator.CreateInstance(type, true);
			component.owner = this;
			this.components.Add(component);

			if (component is MonoBehaviour && !this.isAsset)
			{
				Engine.behaviours.Add((MonoBehaviour) component);
			}

			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in this.components)
			{
				if (component is T)
				{
					return (T) (object) component;
				}
			}

			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in this.components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}

			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			this.Collect(found, includeInactive, true);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive, bool children)
		{
			if (includeInactive || this.activeInHierarchy)
			{
				foreach (Component component in this.components)
				{
					if (component is T)
					{
						found.Add((T) (object) component);
					}
				}

				if (children)
				{
					foreach (Transform child in this.transformRef.children)
					{
						child.owner.Collect(found, includeInactive, true);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Calls the method of that name (any access, no parameter or one) on each MonoBehaviour of an active object;
		/// nothing happens when none has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (this.destroyed || !this.activeInHierarchy)
			{
				return;
			}

			foreach (Component component in this.components.ToArray())
			{
				if (component is MonoBehaviour)
				{
					Engine.SendMessage((MonoBehaviour) component, methodName, value);
				}
			}
		}
	}
}
