using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the game through the host, as `dotnet run --project host` does, in a folder of its own: the server's
	/// data, PlayerPrefs and the Facebook stand-in's state live there, so a second start on the same folder is the
	/// same phone and server started again.
	/// </summary>
	public sealed class GameRun
	{
		public readonly string Folder;
		/// <summary>What the phone's start-up URL answers at the next start (the host's argument).</summary>
		public string StartUrl;
		public string Output { get; private set; }

		private GameRun(string folder) { Folder = folder; }

		public static GameRun Start(string input = "")
		{
			GameRun run = new GameRun(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
			Directory.CreateDirectory(run.Folder);
			return run.Again(input);
		}

		/// <summary>Starts the game again on this run's phone and server (a new process on the same device).</summary>
		public GameRun Again(string input = "")
		{
			Directory.SetCurrentDirectory(Folder);
			PlayerPrefs.Path = Path.Combine(Folder, "PlayerPrefs.json");
			Facebook.FB.StatePath = Path.Combine(Folder, "facebook-state.json");
			GameServer.Server.SettingsPath = Path.Combine(Folder, "gameserver-settings.json");
			GameServer.Server.Restart(Path.Combine(Folder, "gameserver-data.json"), null);
			Output = Capture(() => Host.Program.Run(new StringReader(input), StartUrl == null ? new string[0] : new[] { StartUrl }));
			return this;
		}

		/// <summary>Goes on with more player input in the running game.</summary>
		public string Input(string input)
		{
			return Capture(() =>
			{
				foreach (string line in input.Split('\n')) Host.Program.Command(line);
			});
		}

		public string Screen() { return string.Join("\n", iGUI.iGUIHost.Describe()); }

		/// <summary>The next frames poll the server (its 60 s on the device clock are taken as gone).</summary>
		public string Poll()
		{
			typeof(UserSessionManager).GetField("m_lastEventFetchTime", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(UserSessionManager.GetInstance(), DateTime.Now.AddMinutes(-2));
			return Input("frames 20");
		}

		/// <summary>What the game server has saved in this run's folder.</summary>
		public GameServer.ServerData Stored()
		{
			return JsonConvert.DeserializeObject<GameServer.ServerData>(File.ReadAllText(Path.Combine(Folder, "gameserver-data.json")));
		}

		/// <summary>A user's profile as the game server saved it.</summary>
		public JObject StoredProfile(string userId) { return JObject.Parse(Stored().Users[userId].Profile); }

		/// <summary>A new player's coins after the first login: the start coins and the daily lottery's first-day prize.</summary>
		public const int FirstDayCoins = ZennoNix.UserProfile.UPProfile.START_COINS + 50;

		/// <summary>The buttons that close the popups a start (or a trip's end) may show, whatever their order.</summary>
		public static readonly string[] Closers = { "lotteryCrossButton", "infoContinueButton", "questCompleteButton", "whatsNewCloseButton",
			"promoCloseButton", "levelupCloseButton", "rateNeverButton" };

		/// <summary>
		/// Closes the popups shown, one by one as a player does, until none is left (at most 12) or the button named
		/// until can be clicked; returns what was printed.
		/// </summary>
		public string ClosePopups(string until = null)
		{
			string output = "";
			for (int i = 0; i < 12; i++)
			{
				string[] shown = Screen().Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith("[click]")).ToArray();
				string button = Closers.FirstOrDefault(b => shown.Any(l => l.StartsWith(b + " :")));
				if (button == null || shown.Any(l => l.StartsWith(until + " :"))) break;
				output += Input("click " + button + "\nframes 10");
			}
			return output;
		}

		/// <summary>From a trip (a login's first one), its popups closed, home to the site, and its popups closed.</summary>
		public GameRun ToHome()
		{
			ClosePopups();
			Input("click toolsReturnButton\nframes 100");
			ClosePopups();
			Assert.True(Application.loadedLevelName == "management", Screen());
			return this;
		}

		/// <summary>A new guest after the first trip, on the home site.</summary>
		public static GameRun Home() { return Start("click guestButton\nframes 100").ToHome(); }

		private string Capture(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try { action(); }
			finally { Console.SetOut(console); }
			Output += writer.ToString();
			return writer.ToString();
		}
	}
}
