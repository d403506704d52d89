/*
 * Wraps the catalog's sponsor entries and serves them either by id or as the whole set in catalog
 * order. The manager keeps a list for the order and a map for lookup, and builds both once in its
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A sponsor offers itself once the player's reputation passes ReputationNeeded; it unlocks items.</summary>
	public class Sponsor {
		public Sponsor(XMLModel.SponsorsCatalogSponsor xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.SponsorsCatalogSponsor XmlModel { get; private set; }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class SponsorsManager {
		private readonly List<Sponsor> m_sponsors;
		private readonly Dictionary<string, Sponsor> m_sponsorsMap;

		public SponsorsManager(XMLModel.Catalog catalog) {
			m_sponsors = (catalog.SponsorsCatalog ?? new XMLModel.SponsorsCatalogSponsor[0]).Select(item => new Sponsor(item)).ToList();
			// The map is built from the list, so both hold the same Sponsor instances. A duplicate
			// id throws here.
			m_sponsorsMap = m_sponsors.ToDictionary(item => item.XmlModel.id);
		}

		public Sponsor GetSponsor(string id) {
			IxleNor.Debug.Assert(m_sponsorsMap.ContainsKey(id), "Collection of [Sponsor] must contain requested object with ID: '" + id + "'");
			return m_sponsorsMap[id];
		}

		public Sponsor[] GetAllSponsor() {
			// Returns a new array, so callers cannot change the manager's list, but the Sponsor
			// objects in it are shared.
			return m_sponsors.ToArray();
		}
	}
}
