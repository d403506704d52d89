/*
 * Wraps each fish species collection entry and, in a second pass, resolves its species links
 * through the shared catalog's FishSpeciesManager. The manager's constructor only wraps entries,
 * so FishSpecies stays null until SetCrossReferences has run. That call needs
 * CatalogManager.Shared and its FishSpeciesManager to exist already.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A set of species the player collects; each species belongs to one collection.</summary>
	public class FishSpeciesCollection {
		public FishSpeciesCollection(XMLModel.FishSpeciesCollectionsCatalogFishSpeciesCollection xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.FishSpeciesCollectionsCatalogFishSpeciesCollection XmlModel { get; private set; }

		public FishSpecies[] FishSpecies { get; private set; }

		public void SetCrossReferences() {
			// Links keep their catalog order. A missing link list gives an empty array, and an
			// unknown id fails in GetFishSpecies's lookup.
			FishSpecies = Array.ConvertAll(XmlModel.FishSpeciesLink ?? new XMLModel.CatalogLink[0],
			                               item => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(item.id));
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class FishSpeciesCollectionManager {
		private readonly List<FishSpeciesCollection> m_collections;
		private readonly Dictionary<string, FishSpeciesCollection> m_collectionsMap;

		public FishSpeciesCollectionManager(XMLModel.Catalog catalog) {
			m_collections = (catalog.FishSpeciesCollectionsCatalog ?? new XMLModel.FishSpeciesCollectionsCatalogFishSpeciesCollection[0])
				.Select(item => new FishSpeciesCollection(item)).ToList();
			// Ids must be unique: a repeated id throws ArgumentException while the map is built.
			m_collectionsMap = m_collections.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_collections.ForEach(item => item.SetCrossReferences());
		}

		public FishSpeciesCollection GetFishSpeciesCollection(string id) {
			IxleNor.Debug.Assert(m_collectionsMap.ContainsKey(id), "Collection of [FishSpeciesCollection] must contain requested object with ID: '" + id + "'");
			return m_collectionsMap[id];
		}

		public FishSpeciesCollection[] GetAllFishSpeciesCollections() {
			return m_collections.ToArray();
		}
	}
}
