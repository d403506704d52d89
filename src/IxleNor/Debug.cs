using System;

namespace IxleNor
{
	/// <summary>
	/// The game's asserts and debug log: a failed assert is logged as LogType.Assert through the
	/// engine, so the installed log callback opens the bug-report screen.
	/// </summary>
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return UnityEngine.Debug.isDebugBuild; }
		}

		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				UnityEngine.Debug.Assert(false, "Assertion failed: " + message);
			}
		}

		public static void Assert(bool condition, string message, string format, params object[] args)
		{
			if (!condition)
			{
				string details;
				try
				{
					details = string.Format(format, args);
				}
				catch (FormatException)
				{
					details = format;
				}
				Assert(false, message + " " + details);
			}
		}

		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
