// Stand-in for the Unity engine: UnityEngine.Object (and ScriptableObject, TextAsset), written from the callers in this repository.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		private string nameValue = "";
		internal bool destroyed;

		private static readonly object Keep = new object();

		public string name
		{
			get
			{
				Component component = this as Component;
				return component != null && component.owner != null ? component.owner.name : this.nameValue;
			}
			set
			{
				Component component = this as Component;

				if (component != null && component.owner != null)
				{
					component.owner.name = value;
				}
				else
				{
					this.nameValue = value;
				}
			}
		}

		public HideFlags hideFlags { set { } }

		internal static bool Alive(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static implicit operator bool(Object obj)
		{
			return Alive(obj);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other == null ? !Alive(this) : other is Object && this == (Object) other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return this.name;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T) Instantiate((Object) original);
		}

		/// <summary>
		/// Clones a GameObject (or a component's GameObject) with its children and every component; references to
		/// objects inside the original hierarchy point at their clones. The clone has no parent and wakes at once if active.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (!Alive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component component = original as Component;
			GameObject source = component != null ? component.owner : original as GameObject;

			if (source == null)
			{
				Object copy = (Object) New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject root = CloneTree(source, map);
			List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);

			foreach (KeyValuePair<object, object> pair in pairs)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}

			root.name = source.name + "(Clone)";
			Engine.Refresh(root);
			return (Object) map[original];
		}

		/// <summary>
		/// Destroys the object at the end of the frame (a GameObject with its children).
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.QueueDestroy(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		/// <summary>
		/// Scene objects (not assets) of type T; inactive ones only when includeInactive.
		/// </summary>
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> found = new List<T>();

			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed && !go.isAsset && (includeInactive || go.activeInHierarchy))
				{
					if (go is T)
					{
						found.Add(go as T);
					}

					foreach (Component component in go.components)
					{
						if (component is T)
						{
							found.Add(component as T);
						}
					}
				}
			}

			return found.ToArray();
		}

		#region Cloning

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;

			foreach (Component component in source.components)
			{
				map[component] = copy.Attach(component.GetType());
			}

			foreach (Transform child in source.transformRef.children)
			{
				Transform clone = CloneTree(child.owner, map).transformRef;
				clone.parentRef = copy.transformRef;
				copy.transformRef.children.Add(clone);
			}

			return copy;
		}

		private static bool IsEngineBase(Type type)
		{
			return type == typeof(object) || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
				|| type == typeof(MonoBehaviour) || type == typeof(ScriptableObject);
		}

		private static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>
		/// Copies every instance field (any access) except readonly and [NonSerialized] ones, which keep the copy's own
		/// initial value, as do delegates and instances of classes that are not [Serializable].
		/// </summary>
		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			if (source is Transform)
			{
				((Transform) target).CopyFrom((Transform) source);
				return;
			}

			if (source is Behaviour)
			{
				((Behaviour) target).enabledValue = ((Behaviour) source).enabledValue;
			}

			for (Type type = source.GetType(); !IsEngineBase(type); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}

					object value = CloneValue(field.GetValue(source), map);

					if (value != Keep)
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		private static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}

			object seen;

			if (map.TryGetValue(value, out seen))
			{
				return seen;
			}

			if (value is Object || value is Delegate)
			{
				return value is Object ? value : Keep;
			}

			Type type = value.GetType();

			if (value is Array)
			{
				Array array = (Array) value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);

				for (int i = 0; i < array.Length; i++)
				{
					object item = CloneValue(array.GetValue(i), map);
					copy.SetValue(item == Keep ? array.GetValue(i) : item, i);
				}

				return copy;
			}

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList) Activator.CreateInstance(type);

				foreach (object element in (IList) value)
				{
					object item = CloneValue(element, map);
					copy.Add(item == Keep ? element : item);
				}

				return copy;
			}

			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System."))
			{
				object copy = New(type);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}

			return Keep;
		}

		#endregion
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T) Activator.CreateInstance(typeof(T), true);
		}
	}

	/// <summary>
	/// Text served by Resources (a file of the game's Resources folder, or registered by the host).
	/// </summary>
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }

		public override string ToString()
		{
			return this.text;
		}
	}
}
