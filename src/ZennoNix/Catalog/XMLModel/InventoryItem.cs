/*
 * Shapes for shop and inventory items. InventoryItem carries the fields every item has, and each
 * subclass adds the attributes of its category. InventoryCatalog chooses the subclass by the
 * element name. Baits, lures and fish food derive from InventoryItemWithFishSpecies and so also
 * carry species weights.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	/// <summary>Fields every shop/inventory item has.</summary>
	public class InventoryItem {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public Asset Image { get; set; }
		/// <summary>
		/// A child &lt;Cost&gt; element with Coins and Money attributes.
		/// </summary>
		public Cost Cost { get; set; }
		/// <summary>
		/// Takes the same UnlockConditions shape as tournaments, lakes and buildings.
		/// </summary>
		public UnlockConditions UnlockConditions { get; set; }
	}

	/// <summary>Bait kinds weigh the species they attract.</summary>
	public class InventoryItemWithFishSpecies : InventoryItem {
		/// <summary>
		/// Reads a &lt;FishSpecies&gt; wrapper whose &lt;FishSpeciesWeight id=".." Weight=".."/&gt;
		/// items pair a species id with its weight.
		/// </summary>
		[XmlArrayItem("FishSpeciesWeight")] public WeightedLink[] FishSpecies { get; set; }
	}

	/// <summary>
	/// Also used for the species and loot weights of locations and lakes.
	/// </summary>
	public class WeightedLink {
		[XmlAttribute] public string id { get; set; }
		[XmlAttribute] public float Weight { get; set; }
	}

	public class InventoryCatalogRod : InventoryItem {
		[XmlAttribute] public float Power { get; set; }
		[XmlAttribute] public float Length { get; set; }
	}

	public class InventoryCatalogReelAndLine : InventoryItem {
		[XmlAttribute] public float Strenght { get; set; }
	}

	public class InventoryCatalogBaits : InventoryItemWithFishSpecies {
		[XmlAttribute] public int Number { get; set; }
	}

	public class InventoryCatalogLure : InventoryItemWithFishSpecies {
		[XmlAttribute] public int Number { get; set; }
	}

	public class InventoryCatalogFishFood : InventoryItemWithFishSpecies {
		[XmlAttribute] public float DurationTime { get; set; }
	}

	public class InventoryCatalogCloth : InventoryItem {
		[XmlAttribute] public float MaximumStaminaBonus { get; set; }
	}

	public class InventoryCatalogDrink : InventoryItem {
		[XmlAttribute] public int StaminaBonus { get; set; }
	}

	public class InventoryCatalogFood : InventoryItem {
		[XmlAttribute] public int EnergyBonus { get; set; }
	}

	public class InventoryCatalogFishFinder : InventoryItem {
		[XmlAttribute] public int MaxCharge { get; set; }
	}

	public class InventoryCatalogTransport : InventoryItem {
	}

	public class InventoryCatalogSupport : InventoryItem {
		[XmlAttribute] public float Efficienty { get; set; }
	}

	public class InventoryCatalogTournamentInvitation : InventoryItem {
		/// <summary>
		/// A child element that names the tournament this invitation belongs to.
		/// </summary>
		public CatalogLink TournamentLink { get; set; }
	}
}
