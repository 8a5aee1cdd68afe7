// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines, written from the callers in this repository.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return this.owner; }
		}

		public Transform transform
		{
			get { return this.owner.transformRef; }
		}

		public string tag
		{
			get { return this.owner.tag; }
		}

		public bool CompareTag(string tag)
		{
			return this.owner.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return this.owner.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		/// <summary>
		/// Toggling it on an active object runs OnEnable / OnDisable.
		/// </summary>
		public bool enabled
		{
			get { return this.enabledValue; }
			set
			{
				if (this.enabledValue != value)
				{
					this.enabledValue = value;
					Engine.Refresh(this);
				}
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts. The engine finds their message methods (Awake, Start, Update...) by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Starts the IEnumerator method of that name (any access); it runs at once up to its first yield.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Engine.FindMethod(this.GetType(), methodName, 0);

			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}

			return this.Begin(methodName, () => (IEnumerator) method.Invoke(this, null));
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return this.Begin(null, () => routine);
		}

		private Coroutine Begin(string methodName, Func<IEnumerator> routine)
		{
			if (this.destroyed || this.owner.isAsset || !this.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the game object '" + this.name + "' is inactive!");
				return null;
			}

			Coroutine coroutine = new Coroutine(this, routine(), methodName);
			this.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		/// <summary>
		/// Stops every coroutine started by that method name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in this.coroutines.ToArray())
			{
				if (coroutine.methodName == methodName)
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in this.coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>
	/// Waits this many seconds of scaled time (frozen while Time.timeScale is 0).
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine, resumed each frame after Update once what it yielded is over: null waits one frame,
	/// WaitForSeconds scaled time, a Coroutine its end.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly string methodName;
		private readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private object waitingFor;
		private int yieldFrame;
		private double wakeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool Ready
		{
			get
			{
				Coroutine inner = this.waitingFor as Coroutine;

				if (inner != null)
				{
					return inner.done;
				}

				return Time.frameCount > this.yieldFrame && (!(this.waitingFor is WaitForSeconds) || Time.timeD >= this.wakeTime - 1e-6);
			}
		}

		internal void Step()
		{
			bool more;

			try
			{
				more = this.routine != null && this.routine.MoveNext();
			}
			catch (Exception exception)
			{
				Debug.LogError(exception);
				more = false;
			}

			if (!more)
			{
				this.Stop();
			}
			else if (!this.done)
			{
				this.waitingFor = this.routine.Current;
				this.yieldFrame = Time.frameCount;

				if (this.waitingFor is WaitForSeconds)
				{
					this.wakeTime = Time.timeD + ((WaitForSeconds) this.waitingFor).seconds;
				}
			}
		}

		internal void Stop()
		{
			this.done = true;
			this.owner.coroutines.Remove(this);
		}
	}
}
