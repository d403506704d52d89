/*
 * Adapts catalog and user-profile objects into the forms the minigame reads: a bait-or-lure
 * wrapper, descriptions and feature flags for a fishing location, the equipped inventory, and the
 * current profile's stats and owned baits. Profile values are fetched from the user profile
 * manager singleton on every access rather than stored. Equipping writes back into the profile's
 * equipped items. Bait and lure are kept mutually exclusive when equipping, and the lure wins when
 * both are read.
 */
using System.Collections.Generic;

using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace Minigame
{
	/// <summary>
	/// Wraps exactly one of a bait stack or a lure; each public constructor sets one field and
	/// leaves the other null.
	/// </summary>
	public class BaitWrapper
	{
		/// <summary>
		/// Leaves both fields null, so a subclass must override FishSpeciesProbabilityWeightsMult,
		/// and Amount and Image would hit their assertion.
		/// </summary>
		protected BaitWrapper() {}
		
		private UPBaits m_baits;
		private UPLure m_lure;
		
		public BaitWrapper (UPBaits baits)
		{
			m_baits = baits;
		}
		
		public BaitWrapper(UPLure lure)
		{
			m_lure = lure;
		}
		
		/// <summary>
		/// Compares base item IDs. Missing IDs default to empty on this side and to "other" on the
		/// other side, so two empty wrappers are unequal. A bait and a lure with the same ID
		/// compare equal.
		/// </summary>
		public bool Equals(BaitWrapper other)
		{
			string myId = string.Empty;
			
			if (other == null) {
				return false;
			}
			
			if (m_baits != null) {
				myId = m_baits.BaseItemType.ID;
			}
			
			if (m_lure != null) {
				myId = m_lure.BaseItemType.ID;
			}
			
			string otherId = "other";
			
			if (other.m_baits != null) {
				otherId = other.m_baits.BaseItemType.ID;
			}
			
			if (other.m_lure != null) {
				otherId = other.m_lure.BaseItemType.ID;
			}
			
			return otherId.Equals(myId);
		}
		
		/// <summary>
		/// Baits are checked before the lure; with neither set the assertion fires and null is
		/// returned.
		/// </summary>
		public virtual Dictionary <FishSpecies, float> FishSpeciesProbabilityWeightsMult
		{
			get
			{
				if (m_baits != null) {
					return m_baits.FishSpeciesProbabilityWeightMult.Multipliers;
				}
				
				if (m_lure != null) {
					return m_lure.FishSpeciesProbabilityWeightMult.Multipliers;
				}
				
				IxleNor.Debug.Assert(false, "Imposable execution path");
				return null;
			}
		}
		
		public int Amount
		{
			get
			{
				if (m_baits != null) {
					return m_baits.Amount;
				}

				if (m_lure != null) {
					return m_lure.Amount;
				}
				
				IxleNor.Debug.Assert(false, "Imposable execution path");
				return 0;
			}
		}
		
		public Asset Image
		{
			get
			{
				if (m_baits != null) {
					return m_baits.BaseItemType.Image;
				}
				
				if (m_lure != null) {
					return m_lure.BaseItemType.Image;
				}
				
				IxleNor.Debug.Assert(false, "Imposable execution path");
				return null;
			}
		}
		
		/// <summary>
		/// False for a lure and for an empty wrapper alike.
		/// </summary>
		public bool IsBait
		{
			get
			{
				return m_baits != null;
			}
		}
		
		public UPBaits Baits
		{
			get
			{
				return m_baits;
			}
		}
		
		public UPLure Lure
		{
			get
			{
				return m_lure;
			}
		}
	}
	
	/// <summary>
	/// Read-only view that passes a location feature's XML title, description and image through
	/// unchanged.
	/// </summary>
	public class FishingLocationFeatureDescription
	{
		private FishingLocationFeature m_feature;
		
		public FishingLocationFeatureDescription(FishingLocationFeature feature)
		{
			m_feature = feature;
		}
		
		public string Name
		{
			get
			{
				return m_feature.XmlModel.Title;
			}
		}
		
		public string Description
		{
			get
			{
				return m_feature.XmlModel.Description;
			}
		}
		
		public Asset Image
		{
			get
			{
				return m_feature.XmlModel.Image;
			}
		}
	}
	
	/// <summary>
	/// Answers which known features a location has by matching feature IDs against the constants
	/// below.
	/// </summary>
	public class FishingLocationWrapper
	{
		private FishingLocation m_location;
		
		private const string StrongFishID = "locationFeature.strongFish";
		private const string WellFedFishID = "locationFeature.wellFedFish";
		private const string HotID = "locationFeature.hot";
		private const string ColdID = "locationFeature.cold";
		private const string MosquitosID = "locationFeature.mosquitoes";
		private const string AdsID = "locationFeature.ads";
		
		public FishingLocationWrapper(FishingLocation location)
		{
			m_location = location;
		}
		
		/// <summary>
		/// Linear scan with ordinal string equality; each flag property repeats the scan, and a
		/// location with no features answers false.
		/// </summary>
		private bool LocationHasFeatureWithID(string id)
		{
			FishingLocationFeature[] features = m_location.LocationFeatures;
		
			foreach (FishingLocationFeature feature in features) {
				if (feature.XmlModel.id.Equals(id)) {
					return true;
				}
			}
			
			return false;
		}
		
		public FishingLocation Location
		{
			get
			{
				return m_location;
			}
		}
		
		public bool IsStrongFish
		{
			get
			{
				return LocationHasFeatureWithID(StrongFishID);
			}
		}
		
		public bool IsWellFedFish
		{
			get
			{
				return LocationHasFeatureWithID(WellFedFishID);
			}
		}
		
		public bool IsHot
		{
			get
			{
				return LocationHasFeatureWithID(HotID);
			}
		}
		
		public static string HotIdentifier
		{
			get
			{
				return HotID;
			}
		}
		
		public bool IsCold
		{
			get
			{
				return LocationHasFeatureWithID(ColdID);
			}
		}

		public string ColdIdentifier
		{
			get
			{
				return ColdID;
			}
		}
		
		public string AdIdentifier
		{
			get
			{
				return AdsID;
			}
		}
		
		public bool IsMosquitos
		{
			get
			{
				return LocationHasFeatureWithID(MosquitosID);
			}
		}
		
		public string MosquitosIdentifier
		{
			get
			{
				return MosquitosID;
			}
		}
		
		public Dictionary<FishSpecies,float> SpecieProbabilityWeights
		{
			get
			{
				return m_location.FishSpeciesProbabilities.Multipliers;
			}
		}
		
		public Dictionary<LootsCollection,float> LootCollectionProbabilityWeights
		{
			get
			{
				return m_location.LootCollectionProbabilities.Multipliers;
			}
		}
		
		/// <summary>
		/// Builds a new wrapper array on every read, in the same order as the location's features;
		/// an empty feature list gives an empty array.
		/// </summary>
		public FishingLocationFeatureDescription[] FeatureDescriptions
		{
			get
			{
				FishingLocationFeature[] features = m_location.LocationFeatures;
				FishingLocationFeatureDescription[] result = new FishingLocationFeatureDescription[features.Length];
				for (int i=0; i<features.Length; i++) {
					result[i] = new FishingLocationFeatureDescription(features[i]);
				}
				return result;
			}
		}
	}
	
	/// <summary>
	/// Thin view over the profile's equipped items; writes through SetBait change those items
	/// directly.
	/// </summary>
	public class InventoryWrapper
	{
		private UPEquippedItems m_equippedItems;
		
		public InventoryWrapper(UPEquippedItems equippedItems)
		{
			m_equippedItems = equippedItems;
		}
		
		public virtual UPRod Rod
		{
			get
			{
				return m_equippedItems.Rod;
			}
		}
		
		public virtual UPReelAndLine ReelAndLine
		{
			get
			{
				return m_equippedItems.Reel;
			}
		}
		
		/// <summary>
		/// Builds a new wrapper each read. The lure is checked last, so it wins if both are set;
		/// with neither set the result is null.
		/// </summary>
		public virtual BaitWrapper Bait
		{
			get
			{
				BaitWrapper ret = null;
				if (m_equippedItems.Baits != null) {
					ret = new BaitWrapper(m_equippedItems.Baits);
				}
				
				if (m_equippedItems.Lure != null) {
					ret = new BaitWrapper(m_equippedItems.Lure);
				}
				
				return ret;
			}
		}
		
		public virtual UPFishFinder FishFinder
		{
			get
			{
				return m_equippedItems.FishFinder;
			}
		}

		/// <summary>
		/// Clears whichever slot the new item does not use, keeping at most one of bait or lure
		/// equipped. A wrapper holding neither changes nothing.
		/// </summary>
		public void SetBait(BaitWrapper baitWrapper)
		{
			if (baitWrapper.Lure != null) {
				m_equippedItems.Baits = null;
				m_equippedItems.Lure = baitWrapper.Lure;
			}

			if (baitWrapper.Baits != null) {
				m_equippedItems.Baits = baitWrapper.Baits;
				m_equippedItems.Lure = null;
			}
		}
	}

	/// <summary>
	/// Holds no state; every property goes through the user profile manager to the current profile.
	/// </summary>
	public class ProfileWrapper
	{		
		public ProfileWrapper ()
		{
		}
		
		public InventoryWrapper Inventory
		{
			get
			{
				// A fresh wrapper each time, but over the live equipped items, so SetBait on it
				// alters the profile.
				return new InventoryWrapper(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.EquippedItems);
			}
		}
		
		public BaitWrapper[] OwnedBaits
		{
			get
			{
				UPBaseItem[] baitsArray = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.BaitsItems;
				UPBaseItem[] lureArray = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.LureItems;
				
				// Baits fill the front and lures follow, so 2 baits and 1 lure give length 3 with
				// the lure at index 2. The casts require each array to hold only its own item
				// type.
				BaitWrapper[] result = new BaitWrapper[baitsArray.Length + lureArray.Length];
				
				for (int i=0; i<baitsArray.Length; i++) {
					result[i] = new BaitWrapper((UPBaits)(baitsArray[i]));
				}
				
				for (int i=0; i<lureArray.Length; i++) {
					result[baitsArray.Length + i] = new BaitWrapper((UPLure)(lureArray[i]));
				}
				return result;
			}
		}
		
		public int Stamina
		{
			get
			{
				return (int)GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Stamina.Current;
			}
		}

		public int Energy
		{
			get
			{
				return (int)GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Energy.Current;
			}
		}

		public int Coins
		{
			get
			{
				return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Coins;
			}
		}

		public int Money
		{
			get
			{
				return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Money;
			}
		}

		public int Experience
		{
			get
			{
				return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Experience;
			}
		}

		public int Level
		{
			get
			{
				return GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Level;
			}
		}
	}
}
