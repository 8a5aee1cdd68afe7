// The example host: it plays Unity's part. It starts the engine stand-in, loads the game's start
// (prefabs, Resources folder, scene), then reads commands from standard input, one a line, doing
// what the device and Unity's event system would, and prints one status line after each.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using UnityEngine;

using Telretor.Application;
using Telretor.Application.Managers;

public static class Program
{
	private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static bool pressed;

	public static int Main(string[] args)
	{
		int seed = 1;
		int index = Array.IndexOf(args, "--seed");
		if (index >= 0 && index + 1 < args.Length)
		{
			seed = int.Parse(args[index + 1], CultureInfo.InvariantCulture);
		}

		UnityEngine.Random.InitState(seed);

		foreach (KeyValuePair<string, UnityEngine.Object> prefab in Start.Prefabs())
		{
			Resources.Register(prefab.Key, prefab.Value);
		}

		Resources.SetFolder(Path.Combine(AppContext.BaseDirectory, "Resources"));
		Start.Scene();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}

			if (words[0] == "quit")
			{
				break;
			}

			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}

				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			}

			Console.WriteLine(Status());
		}

		Send("OnApplicationQuit", null);
		PlayerPrefs.Save();
		return 0;
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				int count = int.Parse(words[1], CultureInfo.InvariantCulture);
				for (int i = 0; i < count; i++)
				{
					// While a finger is down the game field's button raises a move every frame.
					if (pressed)
					{
						Field().OnPointerMove();
					}

					PlayerLoop.Frame();
				}
				break;

			case "click":
				Click(words[1], words[2], words.Length > 3 ? words[3] : null);
				break;

			case "down":
				Touch(words[1]);
				pressed = true;
				Field().OnPointerDown();
				break;

			case "move":
				Touch(words[1]);
				Field().OnPointerMove();
				break;

			case "up":
				pressed = false;
				Field().OnPointerUp();
				break;

			case "pause":
				Send("OnApplicationPause", true);
				break;

			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
	}

	private static void Touch(string x)
	{
		Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), Screen.height / 2, 0);
	}

	/// <summary>
	/// The game field: a touch on it reaches Control's pointer handlers, as the scene's button wires them.
	/// </summary>
	private static Control Field()
	{
		return Live(typeof(Control)).First() as Control;
	}

	/// <summary>
	/// Active, enabled behaviours of the given type (or a subtype).
	/// </summary>
	private static IEnumerable<MonoBehaviour> Live(Type type)
	{
		return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => type.IsInstanceOfType(b) && b.enabled && b.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// A UI button's persistent call: the public method on the live component of that type.
	/// </summary>
	private static void Click(string typeName, string methodName, string argument)
	{
		Type[] types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.Where(t => (t.Name == typeName || t.FullName == typeName) && typeof(MonoBehaviour).IsAssignableFrom(t)).ToArray();
		if (types.Length == 0)
		{
			throw new ArgumentException("unknown type " + typeName);
		}

		foreach (Type type in types)
		{
			MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
			MonoBehaviour target = Live(type).FirstOrDefault();
			if (method == null || target == null)
			{
				continue;
			}

			object[] values = new object[0];
			if (argument != null)
			{
				Type parameter = method.GetParameters()[0].ParameterType;
				int number = int.Parse(argument, CultureInfo.InvariantCulture);
				values = new object[] { parameter.IsEnum ? Enum.ToObject(parameter, number) : Convert.ChangeType(number, parameter, CultureInfo.InvariantCulture) };
			}

			method.Invoke(target, values);
			return;
		}

		throw new ArgumentException("no live " + typeName + " with public method " + methodName);
	}

	/// <summary>
	/// Sends an application message to every active behaviour, found by name at any access
	/// level, with or without its one parameter.
	/// </summary>
	private static void Send(string message, object value)
	{
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
				if (method != null)
				{
					method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { value });
					break;
				}
			}
		}
	}

	private static string Status()
	{
		string ink = MarkerManager.Instance != null ? MarkerManager.Instance.currentMarkerFillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "-";
		string progress;
		try
		{
			progress = LevelsManager.GetLevelDistanceProgress().ToString("0.00", CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			progress = "-";
		}

		return string.Format(CultureInfo.InvariantCulture, "state={0} coins={1} level={2}/{3} ink={4} progress={5}",
			StatesManager.currentState, CounterManager.values.currency, LevelsManager.currentLevel, LevelsManager.lastAvailable, ink, progress);
	}
}
