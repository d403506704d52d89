/*
 * Reads a global tournament from the server's JSON object into typed fields and resolves the
 * location and fish species through the shared catalog. Missing numbers fall back to defaults, and
 * missing prize or session arrays give empty lists. Each prize becomes a catalog Reward made of
 * coins and money. Prizes and top sessions keep the order of the server's arrays.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A global tournament as the server lists it: fees, end, location, win condition, prizes by
	/// place and the best sessions.
	/// </summary>
	public class UPGlobalTournament
	{
		public class Prize
		{
			public Prize(int coins, int money)
			{
				Reward = new Reward(new Catalog.XMLModel.Reward { Coins = coins, Money = money });
			}

			public Reward Reward { get; private set; }
		}

		public UPGlobalTournament(JObject raw)
		{
			TournamentId = (string)raw["id"];
			TourName = (string)raw["name"];
			CoinsEntryFee = (int?)raw["coins_fee"] ?? 0;
			ShinersEntryFee = (int?)raw["shiners_fee"] ?? 0;
			DateTime endDate = (DateTime)raw["end_date"];
			// A date parsed with a local kind is moved to UTC. A UTC or unspecified date is kept
			// as it is, so an unspecified 12:00 stays 12:00.
			EndDate = endDate.Kind == DateTimeKind.Local ? endDate.ToUniversalTime() : endDate;
			Location = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation((string)raw["location"]);
			// A missing URL becomes an empty string, not null.
			MoreInfoURL = (string)raw["more_info_url"] ?? string.Empty;
			string winFish = (string)raw["win_fish"];
			WinConditionFish = winFish != null ? CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(winFish) : null;
			// Without win_fish_amount the target is one fish. A missing win_fish leaves
			// WinConditionFish null.
			WinConditionFishesAmount = (int?)raw["win_fish_amount"] ?? 1;
			TourPrize = new List<Prize>();
			// An absent or non-array prizes value becomes an empty array. A missing coins or money
			// value counts as 0, so {"coins":50} gives 50 coins and 0 money.
			foreach (JToken prize in (raw["prizes"] as JArray) ?? new JArray())
			{
				TourPrize.Add(new Prize((int?)prize["coins"] ?? 0, (int?)prize["money"] ?? 0));
			}
			var sessions = new List<UPGlobalTournamentSession>();
			foreach (JToken session in (raw["top_sessions"] as JArray) ?? new JArray())
			{
				// A session without points scores 0.
				sessions.Add(new UPGlobalTournamentSession((string)session["user_id"], (string)session["user_name"], (float?)session["points"] ?? 0f));
			}
			TopSessions = sessions.ToArray();
		}

		public string TournamentId { get; private set; }
		public string TourName { get; private set; }
		public int CoinsEntryFee { get; private set; }
		public int ShinersEntryFee { get; private set; }
		public DateTime EndDate { get; private set; }
		public FishingLocation Location { get; private set; }
		public string MoreInfoURL { get; private set; }
		public FishSpecies WinConditionFish { get; private set; }
		public int WinConditionFishesAmount { get; private set; }
		public List<Prize> TourPrize { get; private set; }
		public UPGlobalTournamentSession[] TopSessions { get; private set; }

		public override string ToString()
		{
			return TournamentId + "/" + TourName + "/" + EndDate;
		}
	}
}
