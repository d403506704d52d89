/*
 * Holds the whole player state that is written to and read from JSON; opt-in serialization stores
 * only JsonProperty members. CreateNew builds a starting profile from constants, the catalog and
 * MainTimer. OnDeserialized links the equipped items to the loaded item list. The typed item
 * arrays all filter one shared Items collection, and CloneProfile copies the profile by
 * serializing it and reading it back through ProfileDeserializer.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's profile as the server keeps it (JSON): resources, inventory, site, friends,
	/// quests, records and statistics.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPProfile
	{
		public enum GenderType { Unknown, Male, Female }

		public enum AgeRangeType { Unknown, From_13_to_17, From_18_to_20, From_21 }

		/// <summary>
		/// Starting amounts that CreateNew puts into coins, money, energy and stamina.
		/// </summary>
		public const int START_COINS = 500;
		public const int START_MONEY = 10;
		public const int START_ENERGY = 10;
		public const int START_STAMINA = 10;

		[JsonConstructor]
		private UPProfile()
		{
		}

		/// <summary>
		/// A level-1 profile with the starting resources, the first rod, reel and baits of the
		/// catalog equipped, and the game's standard neighbour.
		/// </summary>
		public static UPProfile CreateNew()
		{
			UPProfile profile = new UPProfile();
			DateTime now = MainTimer.Now;
			profile.CreationDate = now;
			// The smallest DateTime, so any real time stamp compares later than a new profile's.
			profile.TimeStampt = DateTime.MinValue;
			profile.Name = Localization.Translate("IDS_GUEST_PROFILE_NAME");
			profile.Coins = START_COINS;
			profile.Money = START_MONEY;
			// Restoring counts from creation, since LastTime is the moment the last point came
			// back.
			profile.Energy = new UPRestorableResource { Current = START_ENERGY, LastTime = now };
			profile.Stamina = new UPRestorableResource { Current = START_STAMINA, LastTime = now };
			profile.LastClient = now;
			// The rate prompt first asks at level 5 (ManagementLogicDirector.CheckShowRateMe divides by this level).
			profile.RateMeNextLevelAnadroid = profile.RateMeNextLevelIOS = 5;
			// The first Rod, ReelAndLine and Baits in catalog order become the starting gear. A
			// missing type gives null, which casts to null and leaves that equipped slot empty.
			BaseInventoryItem[] catalogItems = CatalogManager.Shared.InventoryManager.GetAllItems();
			UPEquippedItems equipped = profile.EquippedItems;
			equipped.Rod = (UPRod)AddStartItem(profile, catalogItems.OfType<Rod>().FirstOrDefault());
			equipped.Reel = (UPReelAndLine)AddStartItem(profile, catalogItems.OfType<ReelAndLine>().FirstOrDefault());
			equipped.Baits = (UPBaits)AddStartItem(profile, catalogItems.OfType<Baits>().FirstOrDefault());
			profile.Friends.AddObject(UPFriend.CreateStandardFriend());
			// The most neighbours ever had; a new friend beyond it earns shiners.
			profile.MaxFriendsCount = profile.Friends.Count;
			return profile;
		}

		private static UPBaseItem AddStartItem(UPProfile profile, BaseInventoryItem type)
		{
			// When the catalog has no item of the type, nothing is added to Items and null is
			// returned.
			if (type == null)
			{
				return null;
			}
			// One object goes both into Items and, through the caller, into EquippedItems, so both
			// refer to the same item.
			UPBaseItem item = UPBaseItem.Create(type);
			profile.Items.AddObject(item);
			return item;
		}

		// level and experience come first: UserSessionManager reads them back from the JSON text.
		[JsonProperty("level")] public int Level { get; set; } = 1;
		[JsonProperty("experience")] public int Experience { get; set; }
		[JsonProperty("name")] public string Name { get; set; }
		/// <summary>
		/// Raw profile data; its format_version feeds FormatVersion.
		/// </summary>
		[JsonProperty("profile_raw")] public JMProfile ProfileRaw { get; private set; } = new JMProfile();
		[JsonProperty("time_stamp")] public DateTime TimeStampt { get; set; }
		[JsonProperty("creation_date")] public DateTime CreationDate { get; set; }
		[JsonProperty("coins")] public int Coins { get; set; }
		[JsonProperty("money")] public int Money { get; set; }
		[JsonProperty("reputation")] public int Reputation { get; set; }
		[JsonProperty("attraction")] public int Attraction { get; set; }
		[JsonProperty("shiners_bought")] public int ShinersBought { get; set; }
		[JsonProperty("energy")] public UPRestorableResource Energy { get; private set; } = new UPRestorableResource();
		[JsonProperty("stamina")] public UPRestorableResource Stamina { get; private set; } = new UPRestorableResource();
		[JsonProperty("unlim_energy_end")] public DateTime UnlimEnergyEndDate { get; set; }
		[JsonProperty("unlim_stamina_end")] public DateTime UnlimStaminaEndDate { get; set; }
		[JsonProperty("gender")] public GenderType Gender { get; set; }
		/// <summary>
		/// Changed only through SetAgeRange and SetUnknownAgeRange.
		/// </summary>
		[JsonProperty("age_range")] public AgeRangeType AgeRange { get; private set; }
		[JsonProperty("birthday")] public DateTime Birthday { get; set; }
		[JsonProperty("country")] public string Country { get; set; }
		[JsonProperty("last_device_id")] public string LastDeviceId { get; set; }
		[JsonProperty("last_visited")] public DateTime LastVisited { get; set; }
		[JsonProperty("visited_days_in_row")] public int VisitedDaysInRow { get; set; }
		[JsonProperty("rate_me_next_level_android")] public int RateMeNextLevelAnadroid { get; set; }
		[JsonProperty("rate_me_next_level_ios")] public int RateMeNextLevelIOS { get; set; }
		[JsonProperty("last_client")] public DateTime LastClient { get; set; }
		[JsonProperty("last_plant")] public DateTime LastPlant { get; set; }
		[JsonProperty("last_friend_action")] public DateTime LastFriendActionTime { get; set; }
		[JsonProperty("max_friends_count")] public int MaxFriendsCount { get; set; }
		/// <summary>
		/// Every owned item of any subclass; the typed item arrays below all filter this one list.
		/// </summary>
		[JsonProperty("items")] public UPObjectsCollection<UPBaseItem> Items { get; private set; } = new UPObjectsCollection<UPBaseItem>();
		/// <summary>
		/// Refers to items that also sit in Items; after loading, OnDeserialized resolves it
		/// against Items.
		/// </summary>
		[JsonProperty("equipped_items")] public UPEquippedItems EquippedItems { get; private set; } = new UPEquippedItems();
		[JsonProperty("fishes")] public UPObjectsCollection<UPFish> Fishes { get; private set; } = new UPObjectsCollection<UPFish>();
		[JsonProperty("fish_stocks")] public UPObjectsCollection<UPLargeStockOfFishes> FishStocks { get; private set; } = new UPObjectsCollection<UPLargeStockOfFishes>();
		[JsonProperty("loots")] public UPObjectsCollection<UPLoot> Loots { get; private set; } = new UPObjectsCollection<UPLoot>();
		[JsonProperty("field")] public UPBaseMap Field { get; private set; } = new UPBaseMap();
		[JsonProperty("lakes")] public UPObjectsCollection<UPLake> Lakes { get; private set; } = new UPObjectsCollection<UPLake>();
		[JsonProperty("fishing_locations")] public UPObjectsCollection<UPFishingLocation> FishingLocations { get; private set; } = new UPObjectsCollection<UPFishingLocation>();
		[JsonProperty("friends")] public UPObjectsCollection<UPFriend> Friends { get; private set; } = new UPObjectsCollection<UPFriend>();
		[JsonProperty("friend_requests")] public UPObjectsCollection<UPFriendRequest> FriendRequests { get; private set; } = new UPObjectsCollection<UPFriendRequest>();
		[JsonProperty("sponsors")] public UPObjectsCollection<Sponsor> Sponsors { get; private set; } = new UPObjectsCollection<Sponsor>();
		[JsonProperty("clients")] public UPObjectsCollection<UPClient> Clients { get; private set; } = new UPObjectsCollection<UPClient>();
		[JsonProperty("quests")] public UPObjectsCollection<UPQuest> Quests { get; private set; } = new UPObjectsCollection<UPQuest>();
		[JsonProperty("quests_completed")] public UPObjectsCollection<UPQuestCompleted> QuestsCompleted { get; private set; } = new UPObjectsCollection<UPQuestCompleted>();
		[JsonProperty("tournaments")] public UPObjectsCollection<UPTournament> Tournaments { get; private set; } = new UPObjectsCollection<UPTournament>();
		[JsonProperty("my_records_tables")] public UPObjectsCollection<UPMyRecordsTable> MyRecordsTables { get; private set; } = new UPObjectsCollection<UPMyRecordsTable>();
		[JsonProperty("stats")] public UPStats Stats { get; private set; } = new UPStats();

		/// <summary>
		/// Built anew on each read; a null format_version gives 0.0 through UPVersion.
		/// </summary>
		public UPVersion FormatVersion { get { return new UPVersion(ProfileRaw.format_version); } }

		/// <summary>
		/// DateTime.MinValue stands for unset, and it is also the value left when the JSON has no
		/// birthday.
		/// </summary>
		public bool IsBirthdaySet { get { return Birthday != DateTime.MinValue; } }

		public UPRod[] RodItems { get { return ItemsOf<UPRod>(); } }
		public UPReelAndLine[] ReelAndLineItems { get { return ItemsOf<UPReelAndLine>(); } }
		public UPBaits[] BaitsItems { get { return ItemsOf<UPBaits>(); } }
		public UPLure[] LureItems { get { return ItemsOf<UPLure>(); } }
		public UPFishFood[] FishFoodItems { get { return ItemsOf<UPFishFood>(); } }
		public UPFishFinder[] FishFinderItems { get { return ItemsOf<UPFishFinder>(); } }
		public UPCloth[] ClothItems { get { return ItemsOf<UPCloth>(); } }
		public UPSupport[] SupportItems { get { return ItemsOf<UPSupport>(); } }
		public UPTournamentInvitation[] TournamentInvitationItems { get { return ItemsOf<UPTournamentInvitation>(); } }

		private T[] ItemsOf<T>() where T : UPBaseItem
		{
			// Objects returns a copy, so each call allocates a fresh array; the order follows
			// Items.
			return Items.Objects.OfType<T>().ToArray();
		}

		/// <summary>
		/// Takes Facebook's age range ("13"-"17", "18"-"20", "21"-none).
		/// </summary>
		public void SetAgeRange(string min, string max)
		{
			// Only min decides the range, and max is ignored. A failed TryParse leaves from at 0,
			// which gives Unknown. Example: "18" gives From_18_to_20, "25" gives From_21, and ""
			// gives Unknown.
			int from;
			int.TryParse(min, out from);
			if (from >= 21) AgeRange = AgeRangeType.From_21;
			else if (from >= 18) AgeRange = AgeRangeType.From_18_to_20;
			else if (from >= 13) AgeRange = AgeRangeType.From_13_to_17;
			else AgeRange = AgeRangeType.Unknown;
		}

		public void SetUnknownAgeRange()
		{
			AgeRange = AgeRangeType.Unknown;
		}

		/// <summary>
		/// A deep copy, made through the profile's JSON.
		/// </summary>
		public UPProfile CloneProfile()
		{
			// Writes this profile to JSON text and reads it back through the same
			// ProfileDeserializer instance, so members without JsonProperty are not carried over.
			return ProfileDeserializer.GetInstance().DeserializeProfileFromJSON(ProfileDeserializer.GetInstance().SerializeProfile(this));
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// Runs after Newtonsoft.Json has filled every property, so Items is already loaded
			// when EquippedItems.Resolve receives it.
			EquippedItems.Resolve(Items);
		}

		public override string ToString()
		{
			return Name + "/" + Level;
		}
	}
}
