/*
 * Wraps each loot collection entry. SetCrossReferences later resolves its loot links through the
 * shared LootsManager and builds its Reward, which in turn resolves item and species links. Both
 * Loots and Reward are null until the manager's SetCrossReferences pass, which must run after the
 * loot, inventory and species managers exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A set of loots; gathering all of them gives the reward.</summary>
	public class LootsCollection {
		public LootsCollection(XMLModel.LootsCollectionsCatalogLootsCollection xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.LootsCollectionsCatalogLootsCollection XmlModel { get; private set; }

		public Loot[] Loots { get; private set; }

		public Reward Reward { get; private set; }

		public void SetCrossReferences() {
			// Loot order follows the catalog, and a missing link list gives an empty array.
			Loots = Array.ConvertAll(XmlModel.LootLink ?? new XMLModel.CatalogLink[0],
			                         item => CatalogManager.Shared.LootsManager.GetLoot(item.id));
			Reward = new Reward(XmlModel.Reward);
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class LootsCollectionsManager {
		private readonly List<LootsCollection> m_collections;
		private readonly Dictionary<string, LootsCollection> m_collectionsMap;

		public LootsCollectionsManager(XMLModel.Catalog catalog) {
			m_collections = (catalog.LootsCollectionsCatalog ?? new XMLModel.LootsCollectionsCatalogLootsCollection[0])
				.Select(item => new LootsCollection(item)).ToList();
			// Duplicate collection ids throw ArgumentException when the map is built.
			m_collectionsMap = m_collections.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_collections.ForEach(item => item.SetCrossReferences());
		}

		public LootsCollection GetLootsCollection(string id) {
			IxleNor.Debug.Assert(m_collectionsMap.ContainsKey(id), "Collection of [LootsCollection] must contain requested object with ID: '" + id + "'");
			return m_collectionsMap[id];
		}

		public LootsCollection[] GetAllLootsCollections() {
			return m_collections.ToArray();
		}
	}
}
