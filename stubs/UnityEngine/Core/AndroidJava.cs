// Stand-in for the Unity engine: AndroidJavaClass / AndroidJavaObject. A call to Java class "a.b.C" goes to the C# class
// of that full name among the loaded assemblies (the Android plugin stand-ins).

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Maps a Java class name to the C# type with that full name in this stub's load context; if
	/// none is found, it loads every DLL in the application folder and searches again. Found types
	/// are cached and a miss throws. Each call then uses reflection to invoke the first method
	/// whose name, parameter count and argument types fit, converting primitive numbers, and
	/// rethrows the callee's own exception. Unity instead reaches real Java classes through JNI.
	/// </summary>
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

		private readonly Type type;
		private readonly object instance;

		/// <summary>
		/// A new instance of the class (one per AndroidJavaObject).
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.type = Find(className);
			this.instance = Activator.CreateInstance(this.type, args);
		}

		internal AndroidJavaObject(Type type)
		{
			this.type = type;
		}

		internal static Type Find(string className)
		{
			lock (classes)
			{
				Type type;

				if (!classes.TryGetValue(className, out type))
				{
					type = Search(className);

					if (type == null)
					{
						foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
						{
							try
							{
								AssemblyLoadContext.GetLoadContext(typeof(AndroidJavaObject).Assembly).LoadFromAssemblyPath(file);
							}
							catch (Exception)
							{
								// Native or unloadable files are no plugin.
							}
						}

						type = Search(className);
					}

					if (type == null)
					{
						throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
					}

					classes[className] = type;
				}

				return type;
			}
		}

		private static Type Search(string className)
		{
			foreach (Assembly assembly in AssemblyLoadContext.GetLoadContext(typeof(AndroidJavaObject).Assembly).Assemblies)
			{
				Type type = assembly.GetType(className, false);

				if (type != null)
				{
					return type;
				}
			}

			return null;
		}

		/// <summary>
		/// Nothing to release: no Java reference is held.
		/// </summary>
		public void Dispose()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			this.Invoke(false, methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(this.Invoke(false, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			this.Invoke(true, methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Result<T>(this.Invoke(true, methodName, args));
		}

		private static T Result<T>(object value)
		{
			return value is T || value == null ? (T) value : (T) Convert.ChangeType(value, typeof(T));
		}

		/// <summary>
		/// The method of that name whose parameters take the arguments (primitive numbers converted).
		/// </summary>
		private object Invoke(bool isStatic, string methodName, object[] args)
		{
			args = args ?? new object[0];
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);

			if (isStatic || this.instance != null)
			{
				foreach (MethodInfo method in this.type.GetMethods(flags))
				{
					ParameterInfo[] parameters = method.GetParameters();

					if (method.Name != methodName || parameters.Length != args.Length)
					{
						continue;
					}

					object[] values = new object[args.Length];
					bool fits = true;

					for (int i = 0; i < args.Length && fits; i++)
					{
						Type parameter = parameters[i].ParameterType;
						fits = args[i] == null ? !parameter.IsValueType : parameter.IsInstanceOfType(args[i]) || (parameter.IsPrimitive && args[i].GetType().IsPrimitive);
						values[i] = fits && args[i] != null && !parameter.IsInstanceOfType(args[i]) ? Convert.ChangeType(args[i], parameter) : args[i];
					}

					if (fits)
					{
						try
						{
							return method.Invoke(isStatic ? null : this.instance, values);
						}
						catch (TargetInvocationException exception)
						{
							ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
						}
					}
				}
			}

			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + (isStatic ? "static " : "") + this.type.FullName + "." + methodName);
		}
	}

	/// <summary>
	/// The class itself: CallStatic reaches its static methods.
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Find(className))
		{
		}
	}
}
