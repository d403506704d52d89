/*
 * Builds one FishSpecies per catalog entry and indexes them both in catalog order and by id.
 * Species need no cross-reference step, so they are ready as soon as the manager is built. That
 * lets fish collections, weights and rewards resolve species links through this manager during
 * their own SetCrossReferences or construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	public class FishSpecies {
		public FishSpecies(XMLModel.FishSpeciesCatalogFishSpecies xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.FishSpeciesCatalogFishSpecies XmlModel { get; private set; }

		/// <summary>A unique species is a single named fish rather than a stock.</summary>
		public bool IsUnique { get { return XmlModel.IsUnique; } }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class FishSpeciesManager {
		private readonly List<FishSpecies> m_species;
		private readonly Dictionary<string, FishSpecies> m_speciesMap;

		public FishSpeciesManager(XMLModel.Catalog catalog) {
			m_species = (catalog.FishSpeciesCatalog ?? new XMLModel.FishSpeciesCatalogFishSpecies[0]).Select(item => new FishSpecies(item)).ToList();
			// The map is built from the same list, so both views share the same FishSpecies
			// instances; a duplicate id throws ArgumentException here.
			m_speciesMap = m_species.ToDictionary(item => item.XmlModel.id);
		}

		public FishSpecies GetFishSpecies(string id) {
			IxleNor.Debug.Assert(m_speciesMap.ContainsKey(id), "Collection of [FishSpecies] must contain requested object with ID: '" + id + "'");
			return m_speciesMap[id];
		}

		public FishSpecies[] GetAllFishSpecies() {
			return m_species.ToArray();
		}
	}
}
