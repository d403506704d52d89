/*
 * Turns a list of weighted links into a species-to-weight map, resolving each id through the
 * shared FishSpeciesManager at construction. It can therefore only be built once that manager
 * exists, and a species linked twice throws ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>Weight per fish species (a bait's attraction, a location's stock).</summary>
	public class FishSpeciesProbabilityWeights {
		public FishSpeciesProbabilityWeights(XMLModel.WeightedLink[] xmlModel) {
			Multipliers = (xmlModel ?? new XMLModel.WeightedLink[0]).ToDictionary(
				item => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(item.id), item => item.Weight);
		}

		public Dictionary<FishSpecies, float> Multipliers { get; private set; }

		public override string ToString() {
			return string.Join(", ", Multipliers.Select(item => item.Key.XmlModel.id + "=" + item.Value).ToArray());
		}
	}
}
