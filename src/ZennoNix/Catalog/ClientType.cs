using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>
	/// A kind of visitor of the site. It comes once the site's attraction reaches
	/// MinimumAttraction and pays Reward, or with EventChance one of PossibleEvents instead.
	/// </summary>
	public class ClientType {
		public ClientType(XMLModel.ClientTypesCatalogClientType xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.ClientTypesCatalogClientType XmlModel { get; private set; }

		public Reward Reward { get; private set; }

		public Reward[] PossibleEvents { get; private set; }

		public void SetCrossReferences() {
			Reward = new Reward(XmlModel.Reward);
			PossibleEvents = Array.ConvertAll(XmlModel.PossibleEvents ?? new XMLModel.Reward[0], item => new Reward(item));
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class ClientTypeManager {
		private readonly List<ClientType> m_clientTypes;
		private readonly Dictionary<string, ClientType> m_clientTypesMap;

		public ClientTypeManager(XMLModel.Catalog catalog) {
			m_clientTypes = (catalog.ClientTypesCatalog ?? new XMLModel.ClientTypesCatalogClientType[0]).Select(item => new ClientType(item)).ToList();
			m_clientTypesMap = m_clientTypes.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_clientTypes.ForEach(item => item.SetCrossReferences());
		}

		public ClientType GetClientType(string id) {
			IxleNor.Debug.Assert(m_clientTypesMap.ContainsKey(id), "Collection of [ClientType] must contain requested object with ID: '" + id + "'");
			return m_clientTypesMap[id];
		}

		public ClientType[] GetAllClientTypes() {
			return m_clientTypes.ToArray();
		}

		/// <summary>1 for the client type needing the least attraction, 2 for the next, and so on.</summary>
		public int GetClientLevel(ClientType clientType) {
			return 1 + m_clientTypes.Count(item => item.XmlModel.MinimumAttraction < clientType.XmlModel.MinimumAttraction);
		}
	}
}
