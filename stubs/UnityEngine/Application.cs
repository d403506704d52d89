// Stands in for the Unity engine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public enum SystemLanguage { English = 10 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	/// <summary>The game runs as on an Android phone; scene loads go to the host through Engine.SceneLoader.</summary>
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_logCallback;

		/// <summary>
		/// The platform is fixed at Android in this stub, whereas Unity reports the platform the
		/// game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This stub answers with the process's current directory, whereas Unity gives a
		/// per-application data folder chosen by the platform.
		/// </summary>
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }

		/// <summary>
		/// This stub only prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
		public static void Quit() { Engine.QuitRequested = true; }

		/// <summary>One callback at a time: a new registration replaces the last.</summary>
		public static void RegisterLogCallback(LogCallback handler)
		{
			s_logCallback = handler;
			Console.WriteLine("[Application] log callback registered");
		}
	}

	/// <summary>Writes to the console and passes each message to the registered log callback.</summary>
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(message, null, LogType.Log); }
		public static void LogWarning(object message) { Write(message, null, LogType.Warning); }
		public static void LogError(object message) { Write(message, null, LogType.Error); }
		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
			Console.WriteLine(exception.StackTrace);
		}
		public static void Assert(bool condition) { Assert(condition, "Assertion failed"); }
		public static void Assert(bool condition, object message)
		{
			if (!condition) Write(message, Environment.StackTrace, LogType.Assert);
		}

		private static void Write(object message, string stackTrace, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[Unity " + type + "] " + text);
			Application.LogCallback callback = Application.s_logCallback;
			if (callback == null) return;
			try { callback(text, stackTrace ?? "", type); }
			catch (Exception e) { Console.WriteLine("[Unity] the log callback threw " + e); }
		}
	}
}
