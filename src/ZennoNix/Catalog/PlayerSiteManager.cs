/*
 * Holds the lakes and the field map of the player site, keyed by lake id, and passes the
 * cross-reference phase on to each of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Catalog.XMLModel;
using IxleNor;

namespace ZennoNix.Catalog {
	public class PlayerSiteManager {
		private readonly XMLModel.Catalog m_catalog;

		public PlayerSiteManager(XMLModel.Catalog catalog) {
			m_catalog = catalog;
			// ToDictionary throws ArgumentException if two lakes share an id.
			Lakes = Array.ConvertAll(m_catalog.PlayerSite.Lakes.Lake, item => new Lake(item)).ToDictionary(item => item.XmlModel.id);
			FieldMap = new FieldMap(m_catalog.PlayerSite.FieldMap);
		}

		private Dictionary<string, Lake> Lakes { get; set; }

		public FieldMap FieldMap { get; set; }

		public void SetCrossReferences() {
			// The field map is resolved first, then every lake, and all of them depend on the
			// other catalog managers already being loaded.
			FieldMap.SetCrossReferences();
			foreach (Lake item in GetAllLakes()) {
				item.SetCrossReferences();
			}
		}
		
		public bool ContainsLake(string id) {
			return Lakes.ContainsKey(id);
		}

		public Lake GetLake(string id) {
			Debug.Assert(Lakes.ContainsKey(id), "Collection of [Lake] must contain requested object with ID: '" + id + "'");
			// If the assert does not stop execution, the indexer still throws KeyNotFoundException
			// for an unknown id; ContainsLake lets callers check first.
			return Lakes[id];
		}

		public Lake[] GetAllLakes() {
			// Returns a new array each call, in dictionary enumeration order.
			return Lakes.Values.ToArray();
		}
	}
}
