/*
 * Maps loot collections to weights, resolving each link id through the shared
 * LootsCollectionsManager at construction. That manager must exist first, and a collection listed
 * twice throws ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>Weight per loot collection of a location or lake.</summary>
	public class LootCollectionProbabilityWeights {
		public LootCollectionProbabilityWeights(XMLModel.WeightedLink[] xmlModel) {
			Multipliers = (xmlModel ?? new XMLModel.WeightedLink[0]).ToDictionary(
				item => CatalogManager.Shared.LootsCollectionsManager.GetLootsCollection(item.id), item => item.Weight);
		}

		public Dictionary<LootsCollection, float> Multipliers { get; private set; }

		public override string ToString() {
			return string.Join(", ", Multipliers.Select(item => item.Key.XmlModel.id + "=" + item.Value).ToArray());
		}
	}
}
