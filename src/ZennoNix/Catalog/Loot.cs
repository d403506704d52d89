/*
 * Wraps each catalog loot entry and indexes the loots in catalog order and by id. Loots hold no
 * links, so LootsCollection can resolve its loot links against this manager during its own
 * cross-reference pass.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A thing other than fish that can be caught (boots, bottles...).</summary>
	public class Loot {
		public Loot(XMLModel.LootsCatalogLoot xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.LootsCatalogLoot XmlModel { get; private set; }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class LootsManager {
		private readonly List<Loot> m_loots;
		private readonly Dictionary<string, Loot> m_lootsMap;

		public LootsManager(XMLModel.Catalog catalog) {
			m_loots = (catalog.LootsCatalog ?? new XMLModel.LootsCatalogLoot[0]).Select(item => new Loot(item)).ToList();
			// A repeated loot id throws ArgumentException while the map is built.
			m_lootsMap = m_loots.ToDictionary(item => item.XmlModel.id);
		}

		public Loot GetLoot(string id) {
			IxleNor.Debug.Assert(m_lootsMap.ContainsKey(id), "Collection of [Loot] must contain requested object with ID: '" + id + "'");
			return m_lootsMap[id];
		}

		public Loot[] GetAllLoots() {
			return m_loots.ToArray();
		}
	}
}
