/*
 * XML shapes for fish species, fish species collections, loot and loot collections, fishing
 * locations with their features, and tournaments. Random choices are stored as WeightedLink
 * arrays, which pair a catalog id with a float weight. A tournament's victory term is a choice
 * element that holds exactly one of five term classes; Tournament.SetCrossReferences turns it into
 * a plain term object.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	public class FishSpeciesCatalogFishSpecies {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Asset is a child element that carries its Path as an attribute.
		/// </summary>
		public Asset Image { get; set; }
		[XmlAttribute] public float Aggressiveness { get; set; }
		[XmlAttribute] public float Experience { get; set; }
		[XmlAttribute] public float SellingPrice { get; set; }
		[XmlAttribute] public float AttractionLevel { get; set; }
		[XmlAttribute] public bool IsUnique { get; set; }
		[XmlAttribute] public bool IsMonster { get; set; }
		[XmlAttribute] public float BreedTime { get; set; }
		public FishSpeciesWeightDistribution WeightDistribution { get; set; }
		/// <summary>
		/// CostElement wraps a Cost, so the XML reads &lt;BuyingPrice&gt;&lt;Cost Coins=".."
		/// Money=".."/&gt;&lt;/BuyingPrice&gt;; BreedCost has the same shape.
		/// </summary>
		public CostElement BuyingPrice { get; set; }
		public CostElement BreedCost { get; set; }
	}

	public class FishSpeciesWeightDistribution {
		[XmlAttribute] public float Shape { get; set; }
		[XmlAttribute] public float Scale { get; set; }
		[XmlAttribute] public float MinWeight { get; set; }
		[XmlAttribute] public float MaxWeight { get; set; }
	}

	public class FishSpeciesCollectionsCatalogFishSpeciesCollection {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		[XmlAttribute] public float AttractionLevel { get; set; }
		/// <summary>
		/// Species ids appear as repeated elements directly in the collection.
		/// </summary>
		[XmlElement("FishSpeciesLink")] public CatalogLink[] FishSpeciesLink { get; set; }
	}

	public class LootsCatalogLoot {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		public Asset Image { get; set; }
	}

	public class LootsCollectionsCatalogLootsCollection {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		/// <summary>
		/// Loot ids appear as repeated elements directly in the collection.
		/// </summary>
		[XmlElement("LootLink")] public CatalogLink[] LootLink { get; set; }
		public Reward Reward { get; set; }
	}

	public class FishingLocationsCatalogFishingLocation {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		[XmlAttribute] public string Scene { get; set; }
		/// <summary>"x y z", or absent to keep the scene's camera.</summary>
		[XmlAttribute] public string CameraPosition { get; set; }
		/// <summary>"r g b a", or absent to keep the scene's water.</summary>
		[XmlAttribute] public string WaterColorOverride { get; set; }
		/// <summary>
		/// Reads a &lt;FishSpeciesProbabilities&gt; wrapper whose &lt;FishSpecies id=".."
		/// Weight=".."/&gt; items pair a species id with its weight.
		/// </summary>
		[XmlArrayItem("FishSpecies")] public WeightedLink[] FishSpeciesProbabilities { get; set; }
		/// <summary>
		/// Uses the same id-plus-weight shape, but its items are named &lt;LootsCollection&gt;.
		/// </summary>
		[XmlArrayItem("LootsCollection")] public WeightedLink[] LootCollectionProbabilities { get; set; }
		/// <summary>
		/// Reads a &lt;LocationFeatures&gt; wrapper that holds &lt;FeatureLink id=".."/&gt; items.
		/// </summary>
		[XmlArrayItem("FeatureLink")] public CatalogLink[] LocationFeatures { get; set; }
	}

	public class FishingLocationFeaturesCatalogFishingLocationFeature {
		[XmlAttribute] public string id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public Asset Image { get; set; }
		/// <summary>
		/// Reads a &lt;Supports&gt; wrapper that holds &lt;SupportLink id=".."/&gt; items.
		/// </summary>
		[XmlArrayItem("SupportLink")] public CatalogLink[] Supports { get; set; }
	}

	public class TournamentsCatalogTournament {
		[XmlAttribute] public string id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Tournament.SetCrossReferences requires this element.
		/// </summary>
		public CatalogLink FishingLocationLink { get; set; }
		[XmlAttribute] public float Duration { get; set; }
		[XmlAttribute] public int PlayersNumber { get; set; }
		[XmlAttribute] public int Difficulty { get; set; }
		public TournamentVictoryTerm VictoryTerm { get; set; }
		public UnlockConditions UnlockConditions { get; set; }
		/// <summary>
		/// One &lt;Reward&gt; per place, in order: the first item is the prize for place 0.
		/// </summary>
		[XmlArrayItem("Reward")] public Reward[] Prizes { get; set; }
	}

	public class TournamentVictoryTerm {
		/// <summary>
		/// Item holds the single child element, typed by its name. With no child, Item is null, and
		/// the tournament then asserts.
		/// </summary>
		[XmlElement("HighestFishWeight", typeof(VictoryTermHighestFishWeight))]
		[XmlElement("HighestFishSpeciesWeight", typeof(VictoryTermHighestFishSpeciesWeight))]
		[XmlElement("SpeciesNumber", typeof(VictoryTermSpeciesNumber))]
		[XmlElement("TotalFishesWeight", typeof(VictoryTermTotalFishesWeight))]
		[XmlElement("TotalFishSpeciesesWeight", typeof(VictoryTermTotalFishSpeciesesWeight))]
		public object Item { get; set; }
	}

	public class VictoryTermHighestFishWeight {
	}

	public class VictoryTermHighestFishSpeciesWeight {
		/// <summary>
		/// A child element that names the species the term is about.
		/// </summary>
		public CatalogLink FishSpeciesLink { get; set; }
	}

	public class VictoryTermSpeciesNumber {
	}

	public class VictoryTermTotalFishesWeight {
	}

	public class VictoryTermTotalFishSpeciesesWeight {
		public CatalogLink FishSpeciesLink { get; set; }
	}
}
