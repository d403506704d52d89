// Stands in for the game's server.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Everything the server keeps between runs (written to its JSON data file).
	/// </summary>
	public class ServerData
	{
		public Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();
		public Dictionary<string, string> Sessions = new Dictionary<string, string>();
		public List<EventRecord> Events = new List<EventRecord>();
		public List<TournamentRecord> Tournaments = new List<TournamentRecord>();
		public List<TournamentSession> TournamentSessions = new List<TournamentSession>();
		public List<string> PostedSettingsEvents = new List<string>();
		public long NextId = 1;
	}

	public class UserRecord
	{
		public string UserId;
		public string Name;
		public string DeviceId;
		public string Profile;
		public string ProfileVersion;
		public int Revision;
		public string UpgradedTo;
		public DateTime Created;
	}

	public class EventRecord
	{
		public string Id;
		public int Type;
		public string FromUser;
		public string ToUser;
		public DateTime Time;
		public JObject Params;
		public bool Closed;
	}

	public class TournamentRecord
	{
		public string Id;
		public string Name;
		public string Location;
		public DateTime StartDate;
		public DateTime EndDate;
		public double EndsInHours;
		public int CoinsFee;
		public int ShinersFee;
		public int Casts;
		public string WinFish;
		public int WinAmount;
		public string MoreInfoUrl;
		public string Age;
		public string Sex;
		public string Country;
		public int MinLevel;
		public List<PrizeRecord> Prizes = new List<PrizeRecord>();
		public List<FishChance> Fishes = new List<FishChance>();
		public bool ResultsPosted;
	}

	public class PrizeRecord
	{
		public int Coins;
		public int Money;
	}

	public class FishChance
	{
		public string Species;
		public float Chance;
		public float Shape;
		public float Scale;
		public float MinWeight;
		public float MaxWeight;
	}

	public class TournamentSession
	{
		public string Id;
		public string TournamentId;
		public string UserId;
		public string UserName;
		public DateTime StartTime;
		public int CastsLeft;
		public bool Replaced;
		public IssuedFish Pending;
		public List<IssuedFish> Caught = new List<IssuedFish>();
	}

	public class IssuedFish
	{
		public string Number;
		public string Species;
		public float Weight;
		public float Strength;
	}
}
