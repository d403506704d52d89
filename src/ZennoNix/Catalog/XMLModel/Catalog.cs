/*
 * Defines the XmlSerializer shapes for the catalog's root element and several of its sections. A
 * property with XmlArrayItem reads a wrapper element named after the property, which holds
 * repeated items with the given name. A property with XmlElement on an array reads repeated
 * elements placed directly in the parent, with no wrapper. XmlAttribute properties come from
 * attributes; the other properties come from child elements. A section that is absent deserializes
 * as null, and the managers replace that with an empty array.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	/// <summary>The root of the catalog file: one section per catalog manager.</summary>
	[XmlRoot("Catalog", Namespace = "", IsNullable = false)]
	public class Catalog {
		/// <summary>
		/// Reads &lt;ConstantsCatalog&gt;&lt;Constant id=".."
		/// Value=".."/&gt;...&lt;/ConstantsCatalog&gt;.
		/// </summary>
		[XmlArrayItem("Constant")] public ConstantsCatalogConstant[] ConstantsCatalog { get; set; }
		/// <summary>
		/// Unlike most sections, this is an object and not an array: its item kinds sit directly
		/// inside it, each under its own element name.
		/// </summary>
		public InventoryCatalog InventoryCatalog { get; set; }
		[XmlArrayItem("FishSpecies")] public FishSpeciesCatalogFishSpecies[] FishSpeciesCatalog { get; set; }
		[XmlArrayItem("FishSpeciesCollection")] public FishSpeciesCollectionsCatalogFishSpeciesCollection[] FishSpeciesCollectionsCatalog { get; set; }
		[XmlArrayItem("Loot")] public LootsCatalogLoot[] LootsCatalog { get; set; }
		[XmlArrayItem("LootsCollection")] public LootsCollectionsCatalogLootsCollection[] LootsCollectionsCatalog { get; set; }
		[XmlArrayItem("FishingLocationFeature")] public FishingLocationFeaturesCatalogFishingLocationFeature[] FishingLocationFeaturesCatalog { get; set; }
		[XmlArrayItem("FishingLocation")] public FishingLocationsCatalogFishingLocation[] FishingLocationsCatalog { get; set; }
		[XmlArrayItem("Tournament")] public TournamentsCatalogTournament[] TournamentsCatalog { get; set; }
		/// <summary>
		/// The building and plant slot sections share one item class and differ only by the item
		/// element name.
		/// </summary>
		[XmlArrayItem("BuildingSlotType")] public SlotTypesCatalogSlotType[] BuildingSlotTypesCatalog { get; set; }
		[XmlArrayItem("PlantSlotType")] public SlotTypesCatalogSlotType[] PlantSlotTypesCatalog { get; set; }
		[XmlArrayItem("Building")] public BuildingsCatalogBuilding[] BuildingsCatalog { get; set; }
		/// <summary>
		/// Holds the field map and the lakes, not a list.
		/// </summary>
		public PlayerSite PlayerSite { get; set; }
		[XmlArrayItem("ClientType")] public ClientTypesCatalogClientType[] ClientTypesCatalog { get; set; }
		[XmlArrayItem("Sponsor")] public SponsorsCatalogSponsor[] SponsorsCatalog { get; set; }
		public AgesCatalog AgesCatalog { get; set; }
		/// <summary>
		/// Sexes and countries share NamedCatalogEntry and differ only by item name.
		/// </summary>
		[XmlArrayItem("Sex")] public NamedCatalogEntry[] SexesCatalog { get; set; }
		[XmlArrayItem("Country")] public NamedCatalogEntry[] CountriesCatalog { get; set; }
		[XmlArrayItem("TutorialSection")] public TutorialCatalogTutorialSection[] TutorialCatalog { get; set; }
		public LotteryPrizesCatalog LotteryPrizesCatalog { get; set; }
		public PurchaseProductsCatalog PurchaseProductsCatalog { get; set; }
		public QuestsCatalog QuestsCatalog { get; set; }
	}

	public class InventoryCatalog {
		/// <summary>
		/// Every &lt;Rod&gt; element directly under InventoryCatalog becomes one entry, in document
		/// order. If there are none, the property is null.
		/// </summary>
		[XmlElement("Rod")] public InventoryCatalogRod[] Rod { get; set; }
		[XmlElement("ReelAndLine")] public InventoryCatalogReelAndLine[] ReelAndLine { get; set; }
		[XmlElement("Baits")] public InventoryCatalogBaits[] Baits { get; set; }
		[XmlElement("Lure")] public InventoryCatalogLure[] Lure { get; set; }
		[XmlElement("FishFood")] public InventoryCatalogFishFood[] FishFood { get; set; }
		[XmlElement("Cloth")] public InventoryCatalogCloth[] Cloth { get; set; }
		[XmlElement("Drink")] public InventoryCatalogDrink[] Drink { get; set; }
		[XmlElement("Food")] public InventoryCatalogFood[] Food { get; set; }
		[XmlElement("FishFinder")] public InventoryCatalogFishFinder[] FishFinder { get; set; }
		[XmlElement("Transport")] public InventoryCatalogTransport[] Transport { get; set; }
		[XmlElement("Support")] public InventoryCatalogSupport[] Support { get; set; }
		[XmlElement("TournamentInvitation")] public InventoryCatalogTournamentInvitation[] TournamentInvitation { get; set; }
	}

	public class ConstantsCatalogConstant {
		[XmlAttribute] public string id { get; set; }
		/// <summary>
		/// Kept as the raw attribute text; any conversion is left to whoever reads the constant.
		/// </summary>
		[XmlAttribute] public string Value { get; set; }
	}

	/// <summary>An entry known by its id and a display name (sexes, countries).</summary>
	public class NamedCatalogEntry {
		[XmlAttribute] public string id { get; set; }
		/// <summary>
		/// Name is the text of a child element, not an attribute.
		/// </summary>
		public string Name { get; set; }
	}

	public class AgesCatalog {
		[XmlElement("Age")] public Age[] Age { get; set; }
	}

	public class Age {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
	}

	public class ClientTypesCatalogClientType {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		public Asset Image { get; set; }
		/// <summary>
		/// A missing numeric attribute leaves the property at 0.
		/// </summary>
		[XmlAttribute] public int MinimumAttraction { get; set; }
		[XmlAttribute] public float NumberCoefficient { get; set; }
		[XmlAttribute] public float EventChance { get; set; }
		public Reward Reward { get; set; }
		/// <summary>
		/// Reads a &lt;PossibleEvents&gt; wrapper that holds &lt;Reward&gt; items.
		/// </summary>
		[XmlArrayItem("Reward")] public Reward[] PossibleEvents { get; set; }
	}

	public class SponsorsCatalogSponsor {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		public Asset Picture { get; set; }
		public Asset PanelPicture { get; set; }
		/// <summary>
		/// Compared with the player's reputation, as the Sponsor summary describes.
		/// </summary>
		[XmlAttribute] public int ReputationNeeded { get; set; }
	}

	public class TutorialCatalogTutorialSection {
		[XmlAttribute] public string id { get; set; }
		/// <summary>
		/// &lt;QuestLink id=".."/&gt; elements placed directly in the section; their order is the
		/// order in which the tutorial shows the quests.
		/// </summary>
		[XmlElement("QuestLink")] public CatalogLink[] QuestLink { get; set; }
	}

	public class LotteryPrizesCatalog {
		/// <summary>Length of the daily prize cycle: day N+LotteryDaysCount gives day N's prizes.</summary>
		[XmlAttribute] public int LotteryDaysCount { get; set; }
		/// <summary>
		/// &lt;LotteryPrize&gt; elements placed directly in the section, with no wrapper.
		/// </summary>
		[XmlElement("LotteryPrize")] public LotteryPrizesCatalogLotteryPrize[] LotteryPrize { get; set; }
	}

	public class LotteryPrizesCatalogLotteryPrize {
		[XmlAttribute] public int Day { get; set; }
		public Reward Reward { get; set; }
	}

	public class PurchaseProductsCatalog {
		[XmlElement("PurchaseProduct")] public PurchaseProduct[] PurchaseProduct { get; set; }
	}

	public class PurchaseProduct {
		[XmlAttribute] public string id { get; set; }
		/// <summary>
		/// Parsed as an xs:boolean ("true", "false", "1" or "0"); a missing attribute gives false.
		/// </summary>
		[XmlAttribute] public bool Enabled { get; set; }
		public string Title { get; set; }
		public Asset Image { get; set; }
		public Reward Reward { get; set; }
	}
}
