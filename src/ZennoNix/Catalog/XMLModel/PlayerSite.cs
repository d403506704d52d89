/*
 * XML shapes for buildings, slot types and the player's own site, which consists of a field map
 * and a set of lakes. FieldMap and Lake both inherit the building-slot and plant-slot lists of
 * BaseMapModel. A plant slot can block building slots of the same map, naming them by their Index
 * through IndexLink. A building's optional feature elements deserialize as null when absent, so
 * their presence alone tells which features a building has.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	public class BuildingsCatalogBuilding {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public Asset Image { get; set; }
		/// <summary>The building's object on the site map.</summary>
		public Asset MapImage { get; set; }
		public Cost Cost { get; set; }
		public UnlockConditions UnlockConditions { get; set; }
		/// <summary>
		/// Reads a &lt;BuildingSlotTypes&gt; wrapper whose &lt;SlotTypeLink id=".."/&gt; items name
		/// the building slot types that this building fits.
		/// </summary>
		[XmlArrayItem("SlotTypeLink")] public CatalogLink[] BuildingSlotTypes { get; set; }
		/// <summary>
		/// CoinsIncome and the four elements after it are optional; each is null when its element
		/// is absent.
		/// </summary>
		public BuildingCoinsIncome CoinsIncome { get; set; }
		public BuildingBaitGeneration BaitGeneration { get; set; }
		public BuildingFishBreedingUnlock FishBreedingUnlock { get; set; }
		public BuildingLootCollectionUnlock LootCollectionUnlock { get; set; }
		public BuildingRecordsUnlock RecordsUnlock { get; set; }
		[XmlAttribute] public int MaximumClientsBonus { get; set; }
		[XmlAttribute] public int MaximumEnergyBonus { get; set; }
	}

	public class BuildingCoinsIncome {
		[XmlAttribute] public float IncomeAmount { get; set; }
		[XmlAttribute] public float CollectionPeriod { get; set; }
	}

	public class BuildingBaitGeneration {
		[XmlAttribute] public float Amount { get; set; }
		[XmlAttribute] public float CollectionPeriod { get; set; }
		/// <summary>
		/// A child element that names the inventory item this building generates.
		/// </summary>
		public CatalogLink BaitItemLink { get; set; }
	}

	public class BuildingFishBreedingUnlock {
		[XmlAttribute] public bool AllowToStore { get; set; }
		[XmlAttribute] public bool AllowToBreed { get; set; }
		[XmlAttribute] public bool AllowToRemove { get; set; }
	}

	/// <summary>
	/// It has no fields: an empty &lt;LootCollectionUnlock/&gt; element is enough to make the
	/// property non-null.
	/// </summary>
	public class BuildingLootCollectionUnlock {
	}

	public class BuildingRecordsUnlock {
		/// <summary>
		/// Parsed by enum name from the attribute text.
		/// </summary>
		[XmlAttribute] public RecordsUnlock.RecordTerm Term { get; set; }
		/// <summary>
		/// &lt;Prize&gt; elements placed directly in RecordsUnlock, in document order.
		/// </summary>
		[XmlElement("Prize")] public BuildingRecordsUnlockPrize[] Prize { get; set; }
	}

	public class BuildingRecordsUnlockPrize {
		/// <summary>Results below this (and above the previous prize's) win this prize.</summary>
		[XmlAttribute] public float MaxResult { get; set; }
		public Reward Reward { get; set; }
	}

	/// <summary>
	/// Shared by the building and plant slot sections.
	/// </summary>
	public class SlotTypesCatalogSlotType {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
	}

	public class PlayerSite {
		public FieldMap FieldMap { get; set; }
		public PlayerSiteLakes Lakes { get; set; }
	}

	public class PlayerSiteLakes {
		/// <summary>
		/// &lt;Lake&gt; elements placed directly in &lt;Lakes&gt;.
		/// </summary>
		[XmlElement("Lake")] public Lake[] Lake { get; set; }
	}

	public class BaseMapModel {
		/// <summary>
		/// Reads a &lt;BuildingSlots&gt; wrapper that holds &lt;BuildingSlot&gt; items.
		/// </summary>
		[XmlArrayItem("BuildingSlot")] public BaseMapBuildingSlot[] BuildingSlots { get; set; }
		[XmlArrayItem("PlantSlot")] public PlantSlot[] PlantSlots { get; set; }
	}

	/// <summary>
	/// It adds nothing to BaseMapModel.
	/// </summary>
	public class FieldMap : BaseMapModel {
	}

	public class Lake : BaseMapModel {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		[XmlAttribute] public int MaximumFishSpeciesNumber { get; set; }
		public CostElement BuyingCost { get; set; }
		/// <summary>
		/// Names the fishing location that this lake uses.
		/// </summary>
		public CatalogLink FishingLocationLink { get; set; }
		public UnlockConditions UnlockConditions { get; set; }
		public LakeFishSpeciesList FishSpeciesList { get; set; }
		/// <summary>
		/// Reads a &lt;LootsCollectionsList&gt; wrapper whose &lt;LootsCollection id=".."
		/// Weight=".."/&gt; items pair a collection id with its weight.
		/// </summary>
		[XmlArrayItem("LootsCollection")] public WeightedLink[] LootsCollectionsList { get; set; }
	}

	public class LakeFishSpeciesList {
		[XmlElement("FishSpeciesEntry")] public LakeFishSpeciesListFishSpeciesEntry[] FishSpeciesEntry { get; set; }
	}

	public class LakeFishSpeciesListFishSpeciesEntry {
		public CatalogLink FishSpeciesLink { get; set; }
		[XmlAttribute] public bool Restricted { get; set; }
		/// <summary>
		/// A missing attribute leaves the enum's zero value, none.
		/// </summary>
		[XmlAttribute] public FishSpeciesAmount StartAmount { get; set; }
	}

	public class BaseMapBuildingSlot {
		/// <summary>
		/// The value that IndexLink entries in plant slots of the same map refer to.
		/// </summary>
		[XmlAttribute] public int Index { get; set; }
		public CatalogLink SlotTypeLink { get; set; }
		public Position Position { get; set; }
	}

	public class PlantSlot {
		[XmlAttribute] public int Index { get; set; }
		/// <summary>
		/// The id is looked up among the plant slot types, not the building slot types.
		/// </summary>
		public CatalogLink SlotTypeLink { get; set; }
		public Position Position { get; set; }
		public PlantSlotBlockedBuildingSlots BlockedBuildingSlots { get; set; }
	}

	public class PlantSlotBlockedBuildingSlots {
		/// <summary>
		/// Repeated &lt;BlockedBuildingSlotLink index=".."/&gt; elements directly inside
		/// &lt;BlockedBuildingSlots&gt;.
		/// </summary>
		[XmlElement("BlockedBuildingSlotLink")] public IndexLink[] BlockedBuildingSlotLink { get; set; }
	}
}
