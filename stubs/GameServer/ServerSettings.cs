// Stands in for the game's server.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The server's own settings: the versions it accepts, whether it can be reached, its clock,
	/// its promotions, what's-new items and the global tournaments it runs. Read from a JSON file
	/// when one is given, else these defaults.
	/// </summary>
	public class ServerSettings
	{
		public string MinClientVersion = "1.0.0";
		public string MinProtocolVersion = "1";
		public bool Reachable = true;
		public double ClockOffsetHours;
		public List<JObject> Promos = new List<JObject>();
		public List<JObject> WhatsNew = new List<JObject>();
		public List<TournamentRecord> Tournaments = new List<TournamentRecord>();
		// users the server starts with (the game's standard friend): { "user_id", "profile" }
		public List<JObject> Users = new List<JObject>();
		// events the server sends on its own, each once: { "to_user", "type", "params" }
		public List<JObject> PostEvents = new List<JObject>();

		/// <summary>
		/// The defaults, with what the settings file (if any) gives in their place.
		/// </summary>
		public static ServerSettings Load(string path)
		{
			ServerSettings settings = CreateDefault();
			if (path != null && File.Exists(path))
				JsonConvert.PopulateObject(File.ReadAllText(path), settings, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
			return settings;
		}

		public static ServerSettings CreateDefault()
		{
			ServerSettings s = new ServerSettings();
			s.Promos.Add(Promo("default", "Fishing", "Invite your friends and fish together!", "http://example.com/promo", null, null, null, null));
			s.Promos.Add(Promo("spring_sale", "Spring sale", "Shiners packs are cheaper this week.", "http://example.com/spring", "united states,canada", null, null, null));
			s.Promos.Add(Promo("euro_cup", "Euro cup", "The European fishing cup is open.", "http://example.com/eurocup", "germany,france,italy", null, null, null));
			s.Promos.Add(Promo("ios_launch", "On iPhone", "The game is on the App Store.", "http://example.com/ios", null, null, "ios", null));
			s.WhatsNew.Add(new JObject { { "new_version", "1.1.0" }, { "new_changes", "Global tournaments: compete with the whole world." } });
			s.WhatsNew.Add(new JObject { { "new_version", "1.1.0" }, { "new_changes", "Daily lottery: come back every day for a prize." } });
			s.Tournaments.Add(new TournamentRecord {
				Id = "gt.michigan.pike", Name = "Michigan Pike Cup", Location = "location.lakeMichigan",
				EndsInHours = 72, Fishes = Fishes(),
				CoinsFee = 100, ShinersFee = 0, Casts = 5, WinFish = null, WinAmount = 3,
				MoreInfoUrl = "http://example.com/gt/pike", Prizes = { Prize(5000, 10), Prize(2500, 5), Prize(1000, 2) } });
			s.Tournaments.Add(new TournamentRecord {
				Id = "gt.michigan.total", Name = "Michigan Marathon", Location = "location.lakeMichigan",
				EndsInHours = 24, Fishes = Fishes(),
				CoinsFee = 0, ShinersFee = 2, Casts = 10, WinFish = null, WinAmount = 0,
				MoreInfoUrl = "http://example.com/gt/marathon", Prizes = { Prize(3000, 5), Prize(1000, 0) } });
			s.Users.Add(new JObject { { "user_id", "standard_friend" }, { "profile", new JObject {
				{ "profile_raw", new JObject { { "format_version", "1.3" } } }, { "name", "Fishing" }, { "level", 8 }, { "coins", 5000 } } } });
			return s;
		}

		private static PrizeRecord Prize(int coins, int money)
		{
			return new PrizeRecord { Coins = coins, Money = money };
		}

		/// <summary>
		/// Lake Michigan's species as the catalog gives them: chance, Weibull shape and scale, bounds.
		/// </summary>
		private static List<FishChance> Fishes()
		{
			return new List<FishChance> {
				new FishChance { Species = "fish.perch", Chance = 40, Shape = 2, Scale = 0.25f, MinWeight = 0.1f, MaxWeight = 2 },
				new FishChance { Species = "fish.pike", Chance = 20, Shape = 2.5f, Scale = 1.2f, MinWeight = 0.5f, MaxWeight = 12 },
				new FishChance { Species = "fish.bream", Chance = 30, Shape = 3, Scale = 0.3f, MinWeight = 0.2f, MaxWeight = 4 },
				new FishChance { Species = "fish.carp", Chance = 10, Shape = 3, Scale = 1, MinWeight = 0.5f, MaxWeight = 15 } };
		}

		private static JObject Promo(string id, string title, string text, string url, string country, string notCountry, string platform, string notPlatform)
		{
			return new JObject {
				{ "action_id", id }, { "action_enabled", true }, { "action_title", title }, { "action_description", text },
				{ "action_url", url }, { "action_image_url", url + "/image.png" }, { "action_country", country },
				{ "action_not_country", notCountry }, { "action_platform", platform }, { "action_not_platform", notPlatform } };
		}
	}
}
