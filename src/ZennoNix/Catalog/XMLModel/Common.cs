/*
 * Small XML shapes that several catalog sections reuse: links by id or by slot index, asset paths,
 * costs, positions, rewards and the unlock-condition choice element. Within a variant, the
 * XmlElement attributes on Items map each element name to a class. A variant's terms therefore
 * deserialize, in document order, into one array of mixed types, which UnlockCondition then
 * converts by type.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	/// <summary>Reference to a catalog object by its id.</summary>
	public class CatalogLink {
		[XmlAttribute] public string id { get; set; }
	}

	/// <summary>Reference to a slot of the same map by its index.</summary>
	public class IndexLink {
		[XmlAttribute] public int index { get; set; }
	}

	public class Asset {
		[XmlAttribute] public string Path { get; set; }
	}

	public class Cost {
		/// <summary>
		/// Coins and Money are independent attributes, and either may be absent, which gives 0.
		/// </summary>
		[XmlAttribute] public int Coins { get; set; }
		[XmlAttribute] public int Money { get; set; }
	}

	/// <summary>Element holding a single Cost (BuyingCost, BuyingPrice, BreedCost).</summary>
	public class CostElement {
		public Cost Cost { get; set; }
	}

	public class Position {
		[XmlAttribute] public float X { get; set; }
		[XmlAttribute] public float Y { get; set; }
	}

	/// <summary>
	/// Matched by name from the attribute text, case-sensitively, so the XML must use exactly
	/// "none", "small", "normal" or "abundant".
	/// </summary>
	public enum FishSpeciesAmount {
		none,
		small,
		normal,
		abundant,
	}

	public class Reward {
		[XmlAttribute] public int Coins { get; set; }
		[XmlAttribute] public int Money { get; set; }
		[XmlAttribute] public int Expirience { get; set; }
		[XmlAttribute] public int Reputation { get; set; }
		[XmlAttribute] public int Energy { get; set; }
		[XmlAttribute] public int Stamina { get; set; }
		/// <summary>
		/// Item grants appear as repeated &lt;InventoryItem id=".." Count=".."/&gt; elements
		/// directly inside the reward.
		/// </summary>
		[XmlElement("InventoryItem")] public RewardInventoryItem[] InventoryItem { get; set; }
		[XmlElement("FishSpeciesLink")] public CatalogLink[] FishSpeciesLink { get; set; }
	}

	public class RewardInventoryItem {
		[XmlAttribute] public string id { get; set; }
		[XmlAttribute] public int Count { get; set; }
	}

	public class UnlockConditions {
		[XmlElement("UnlockCondition")] public UnlockConditionsUnlockCondition[] UnlockCondition { get; set; }
	}

	/// <summary>One variant: every term in it must hold.</summary>
	public class UnlockConditionsUnlockCondition {
		/// <summary>
		/// The element name picks the class. "Sponsors" maps to the base UnlockConditionLinks,
		/// while "Items" and "Quests" map to its subclasses. A type test for UnlockConditionLinks
		/// therefore also matches items and quests, so that test has to come after the subclass
		/// tests.
		/// </summary>
		[XmlElement("Level", typeof(UnlockConditionLevel))]
		[XmlElement("NeighboursNumber", typeof(UnlockConditionNeighboursNumber))]
		[XmlElement("Sponsors", typeof(UnlockConditionLinks))]
		[XmlElement("Items", typeof(UnlockConditionItems))]
		[XmlElement("Quests", typeof(UnlockConditionQuests))]
		[XmlElement("BuyForMoney", typeof(UnlockConditionBuyForMoney))]
		public object[] Items { get; set; }
	}

	public class UnlockConditionLevel {
		[XmlAttribute] public int Value { get; set; }
	}

	public class UnlockConditionNeighboursNumber {
		[XmlAttribute] public int Value { get; set; }
	}

	/// <summary>
	/// Holds the repeated &lt;Link id=".."/&gt; elements that the three link-based terms share.
	/// </summary>
	public class UnlockConditionLinks {
		[XmlElement("Link")] public CatalogLink[] Link { get; set; }
	}

	public class UnlockConditionItems : UnlockConditionLinks {
	}

	public class UnlockConditionQuests : UnlockConditionLinks {
	}

	public class UnlockConditionBuyForMoney {
	}
}
