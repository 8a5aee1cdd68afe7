// Stand-in for the Unity engine: Time, Input, Screen, Debug and ILogger, written from the callers in this repository.

using System;

namespace UnityEngine
{
	/// <summary>
	/// Frames last 1/60 s; scaled time (deltaTime, WaitForSeconds, FixedUpdate) stops while timeScale is 0.
	/// Inside FixedUpdate deltaTime is the fixed step's.
	/// </summary>
	public static class Time
	{
		internal const float FrameLength = 1f / 60f;
		internal static double timeD, fixedTimeD;
		internal static bool inFixedStep;

		public static float timeScale { get; set; } = 1f;

		public static float fixedDeltaTime { get; set; } = FrameLength;

		public static int frameCount { get; internal set; }

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : FrameLength * timeScale; }
		}

		internal static void Reset()
		{
			timeD = fixedTimeD = 0;
			inFixedStep = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = FrameLength;
		}
	}

	/// <summary>
	/// The host sets mousePosition (screen pixels) as a touch moves.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }

		public static bool multiTouchEnabled { get; set; } = true;
	}

	/// <summary>
	/// A 1080 x 1920 portrait screen.
	/// </summary>
	public static class Screen
	{
		public static int width { get; } = 1080;

		public static int height { get; } = 1920;
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	/// <summary>
	/// Log lines go to standard error (standard output is the host's); DrawRay draws nothing.
	/// </summary>
	public static class Debug
	{
		private sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
		}

		public static ILogger logger { get; } = new Logger();

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}

		private static void Write(string level, object message)
		{
			if (logger.logEnabled)
			{
				Console.Error.WriteLine(level + message);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only the namespace is used (one scene, built by the game's start).
	/// </summary>
	public static class SceneManager
	{
	}
}
