using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Does Unity's part: makes the startup scene, runs frames and loads the scenes the game asks for (SceneTable),
	/// and passes the player's input, one command a line: click NAME, tap OBJECT, drag [NAME] DX DY, pinch D, type TEXT, key KEYCODE, scene NAME, frames N, show, quit.
	/// </summary>
	public static class Program
	{
		/// <summary>Frames run after the start, a click or a key.</summary>
		public static int FramesPerCommand = 10;

		public static int Main(string[] args) { return Run(Console.In, args); }

		public static void Print(string line) { Console.WriteLine(line); }

		/// <summary>One run of the game from a fresh engine; can be called again in the same process.</summary>
		public static int Run(TextReader input, string[] args)
		{
			Engine.Reset();
			ResetGameStatics();
			ConfigureLogging();
			Engine.StartUpURL = args != null && args.Length > 0 ? args[0] : "";
			Engine.SceneLoader = SceneTable.Load;
			Engine.LoadScene("Startup");
			RunFrames(FramesPerCommand);
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null) Command(line);
			Print("[Host] stopped at frame " + Time.frameCount + " in scene " + Application.loadedLevelName);
			return 0;
		}

		/// <summary>One line of the player's input: click NAME, tap OBJECT, drag [NAME] DX DY, pinch D, type TEXT, key KEYCODE, scene NAME, frames N, show, quit.</summary>
		public static void Command(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "click":
					// Not an iGUI element: a button of the engine's immediate-mode GUI with that label.
					if (!iGUI.iGUIHost.Click(arg)) GUI.Press(arg);
					RunFrames(FramesPerCommand);
					if (GUI.DropPress()) Print("[Host] nothing to click named " + arg);
					break;
				case "tap":
					GameObject tapped = GameObject.Find(arg);
					if (tapped != null) Input.Tap(tapped); else Print("[Host] no scene object named " + arg);
					RunFrames(FramesPerCommand);
					break;
				case "drag":
					// The left button held from the screen's centre (or, drag NAME DX DY, from the middle of the top edge
					// of the GUI element NAME) and moved by DX DY pixels over 5 frames, then let go.
					string[] by = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
					float dx;
					if (by.Length == 3 && !float.TryParse(by[0], out dx))
					{
						if (!iGUI.iGUIHost.Grip(by[0], out from)) { Print("[Host] nothing to drag named " + by[0]); break; }
						by = by.Skip(1).ToArray();
					}
					for (int i = 0; i <= 5; i++) { Input.Hold(from + new Vector3(float.Parse(by[0]), float.Parse(by[1]), 0f) * (i / 5f)); RunFrames(1); }
					Input.Release();
					RunFrames(FramesPerCommand);
					break;
				case "pinch":
					// Two fingers 200 pixels apart about the screen's centre, drawn D pixels further apart (closer when negative) over 5 frames, then lifted.
					float apart;
					if (!float.TryParse(arg, out apart)) { Print("[Host] pinch needs a number"); break; }
					Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
					for (int i = 0; i <= 5; i++)
					{
						Vector2 half = new Vector2(100f + apart * i / 10f, 0f);
						Input.HoldFingers(centre - half, centre + half);
						RunFrames(1);
					}
					Input.HoldFingers();
					RunFrames(FramesPerCommand);
					break;
				case "type":
					GUI.Type(arg);
					RunFrames(FramesPerCommand);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(arg, true, out key)) { Input.PressKey(key); RunFrames(FramesPerCommand); }
					else Print("[Host] unknown key " + arg);
					break;
				case "scene":
					Application.LoadLevel(arg);
					RunFrames(FramesPerCommand);
					break;
				case "frames":
					int n;
					if (int.TryParse(arg, out n)) RunFrames(n); else Print("[Host] frames needs a number");
					break;
				case "show":
					foreach (string shown in iGUI.iGUIHost.Describe()) Print(shown);
					break;
				case "quit":
					Engine.QuitRequested = true;
					break;
				default:
					Print("[Host] commands: click NAME, tap OBJECT, drag [NAME] DX DY, pinch D, type TEXT, key KEYCODE, scene NAME, frames N, show, quit");
					break;
			}
		}

		/// <summary>
		/// A new start is a new process on the phone: the game's static fields go back to their initial values
		/// (all cleared, then each static initializer runs again) so nothing of the last run is left behind.
		/// </summary>
		private static void ResetGameStatics()
		{
			if (!s_started) { s_started = true; return; }
			Type[] types = SceneTable.GameAssembly.GetTypes()
				.Where(t => !t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute), false)).ToArray();
			foreach (Type type in types)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			foreach (Type type in types.Where(t => t.TypeInitializer != null))
			{
				DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				try { rerun.Invoke(null, null); }
				catch (Exception e) { Print("[Host] WARN static reset of " + type + ": " + (e.InnerException ?? e).Message); }
			}
		}
		private static bool s_started;

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.RunFrame();
		}

		/// <summary>log4net to the console: level, logger, message.</summary>
		private static void ConfigureLogging()
		{
			ILoggerRepository repository = LogManager.GetRepository(typeof(Program).Assembly);
			repository.ResetConfiguration();
			PatternLayout layout = new PatternLayout("%-5level %logger - %message%newline");
			layout.ActivateOptions();
			ConsoleAppender console = new ConsoleAppender { Layout = layout, Threshold = log4net.Core.Level.Info };
			console.ActivateOptions();
			BasicConfigurator.Configure(repository, console);
		}
	}
}
