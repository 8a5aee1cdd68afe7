// Stand-in for the Unity engine: the player loop (stand-in only: the host drives it) and the engine's lifecycle bookkeeping.

using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the engine: each Frame is 1/60 s. Order: posted actions, Start, FixedUpdate + physics (per fixed step),
	/// Update, coroutines, LateUpdate, audio, end-of-frame destruction.
	/// </summary>
	public static class PlayerLoop
	{
		public static void Frame()
		{
			Time.frameCount++;
			Time.timeD += (double) Time.FrameLength * Time.timeScale;

			Action[] actions;

			lock (Engine.posted)
			{
				actions = Engine.posted.ToArray();
				Engine.posted.Clear();
			}

			foreach (Action action in actions)
			{
				try
				{
					action();
				}
				catch (Exception exception)
				{
					Debug.LogError(exception);
				}
			}

			Engine.StartAll();

			while (Time.fixedDeltaTime > 0 && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
			{
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixedStep = true;

				try
				{
					Engine.Tick("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}

			Engine.Tick("Update");
			Engine.RunCoroutines();
			Engine.Tick("LateUpdate");
			AudioSource.Advance(Time.deltaTime);
			Engine.DestroyQueued();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		/// <summary>
		/// Runs the action at the start of the next frame (as answers from Java arrive).
		/// </summary>
		public static void Post(Action action)
		{
			lock (Engine.posted)
			{
				Engine.posted.Add(action);
			}
		}

		/// <summary>
		/// For tests: destroys every object at once without messages, forgets the registered assets and resets Time.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;

				foreach (Component component in go.components)
				{
					component.destroyed = true;
				}
			}

			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.doomed.Clear();

			lock (Engine.posted)
			{
				Engine.posted.Clear();
			}

			Resources.Clear();
			Time.Reset();
		}
	}

	/// <summary>
	/// The engine's bookkeeping: live objects, behaviours, message dispatch by name, activation and destruction.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Action> posted = new List<Action>();

		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		#region Messages

		/// <summary>
		/// The most derived instance method of that name and parameter count, any access, declared below MonoBehaviour.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			MethodInfo found;

			if (!methods.TryGetValue((type, name, parameters), out found))
			{
				for (Type declaring = type; found == null && declaring != null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
				{
					foreach (MethodInfo method in declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameters)
						{
							found = method;
							break;
						}
					}
				}

				methods[(type, name, parameters)] = found;
			}

			return found;
		}

		internal static void Send(MonoBehaviour target, string message)
		{
			MethodInfo method = FindMethod(target.GetType(), message, 0);

			if (method != null)
			{
				Invoke(method, target, null);
			}
		}

		/// <summary>
		/// The one-parameter method when the value fits it, else the one without parameters.
		/// </summary>
		internal static void SendMessage(MonoBehaviour target, string message, object value)
		{
			MethodInfo withValue = FindMethod(target.GetType(), message, 1), without = FindMethod(target.GetType(), message, 0);
			Type parameter = withValue == null ? null : withValue.GetParameters()[0].ParameterType;

			if (withValue != null && (value != null ? parameter.IsInstanceOfType(value) : without == null && !parameter.IsValueType))
			{
				Invoke(withValue, target, new object[] { value });
			}
			else if (without != null)
			{
				Invoke(without, target, null);
			}
		}

		/// <summary>
		/// An exception thrown by a message is logged and the loop goes on, as in Unity.
		/// </summary>
		private static void Invoke(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				method.Invoke(target, arguments);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogError(exception.InnerException);
			}
		}

		#endregion

		#region Activation

		internal static void Refresh(GameObject go)
		{
			if (!go.destroyed && !go.isAsset)
			{
				foreach (Component component in go.components.ToArray())
				{
					Refresh(component);
				}

				foreach (Transform child in go.transformRef.children.ToArray())
				{
					Refresh(child.owner);
				}
			}
		}

		/// <summary>
		/// Brings a behaviour's messages in line with its state: Awake the first time its object is active in the
		/// hierarchy, then OnEnable / OnDisable as active-and-enabled changes; deactivation stops its coroutines.
		/// </summary>
		internal static void Refresh(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;

			if (behaviour == null || behaviour.owner == null || behaviour.destroyed || behaviour.owner.isAsset)
			{
				return;
			}

			if (!behaviour.owner.activeInHierarchy)
			{
				behaviour.StopAllCoroutines();
			}
			else if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}

			bool enabled = behaviour.enabledValue && behaviour.owner.activeInHierarchy && !behaviour.destroyed;

			if (enabled != behaviour.enabledCalled)
			{
				behaviour.enabledCalled = enabled;
				Send(behaviour, enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;

			foreach (Component component in go.components)
			{
				if (component is MonoBehaviour)
				{
					behaviours.Remove((MonoBehaviour) component);
				}
			}

			foreach (Transform child in go.transformRef.children)
			{
				MarkAsset(child.owner);
			}
		}

		#endregion

		#region Frame phases

		internal static void StartAll()
		{
			for (bool any = true; any; )
			{
				any = false;

				foreach (MonoBehaviour behaviour in behaviours.ToArray())
				{
					if (!behaviour.started && behaviour.enabledCalled && !behaviour.destroyed)
					{
						behaviour.started = true;
						any = true;
						Send(behaviour, "Start");
					}
				}
			}
		}

		internal static void Tick(string message)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && behaviour.enabledCalled && !behaviour.destroyed)
				{
					Send(behaviour, message);
				}
			}
		}

		internal static void RunCoroutines()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.coroutines.Count > 0 && !behaviour.destroyed && behaviour.owner.activeInHierarchy)
				{
					foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
					{
						if (!coroutine.done && coroutine.Ready)
						{
							coroutine.Step();
						}
					}
				}
			}
		}

		#endregion

		#region Destruction

		internal static void QueueDestroy(Object obj)
		{
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (Object.Alive(obj))
			{
				doomed.Add(obj);
			}
		}

		/// <summary>
		/// End of frame: destroyed behaviours get OnDisable (if they had OnEnable) and OnDestroy (if they woke);
		/// a GameObject takes its children with it. Objects destroyed meanwhile go in the same pass.
		/// </summary>
		internal static void DestroyQueued()
		{
			while (doomed.Count > 0)
			{
				Object[] batch = doomed.ToArray();
				doomed.Clear();

				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}

			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(behaviour => behaviour.destroyed);
		}

		private static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj))
			{
				return;
			}

			GameObject go = obj as GameObject;
			Component single = obj as Component;

			if (go == null && single == null)
			{
				obj.destroyed = true;
				return;
			}

			List<Component> doomedComponents = new List<Component>();

			if (go != null)
			{
				CollectTree(go, doomedComponents);
			}
			else
			{
				doomedComponents.Add(single);
			}

			foreach (Component component in doomedComponents)
			{
				MonoBehaviour behaviour = component as MonoBehaviour;

				if (behaviour != null)
				{
					behaviour.StopAllCoroutines();

					if (behaviour.enabledCalled)
					{
						behaviour.enabledCalled = false;
						Send(behaviour, "OnDisable");
					}
				}
			}

			foreach (Component component in doomedComponents)
			{
				if (component is MonoBehaviour && ((MonoBehaviour) component).awoken)
				{
					Send((MonoBehaviour) component, "OnDestroy");
				}
			}

			foreach (Component component in doomedComponents)
			{
				component.destroyed = true;
				component.owner.components.Remove(component);
				component.owner.destroyed |= go != null;
			}

			if (go != null)
			{
				go.destroyed = true;

				if (go.transformRef.parentRef != null)
				{
					go.transformRef.parentRef.children.Remove(go.transformRef);
				}
			}
		}

		private static void CollectTree(GameObject go, List<Component> components)
		{
			components.AddRange(go.components);

			foreach (Transform child in go.transformRef.children)
			{
				CollectTree(child.owner, components);
			}
		}

		#endregion
	}
}
