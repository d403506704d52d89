/*
 * Wraps each location feature entry and, once all managers exist, resolves its support links into
 * Support items through the shared InventoryManager. The feature manager serves features by id for
 * FishingLocation's own cross-reference pass, and as an array copy in catalog order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A condition of a fishing location (hot, mosquitoes...) and the support items that counter it.</summary>
	public class FishingLocationFeature {
		public FishingLocationFeature(XMLModel.FishingLocationFeaturesCatalogFishingLocationFeature xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.FishingLocationFeaturesCatalogFishingLocationFeature XmlModel { get; private set; }

		public Support[] Supports { get; private set; }

		public void SetCrossReferences() {
			Supports = Array.ConvertAll(XmlModel.Supports ?? new XMLModel.CatalogLink[0],
			                            item => (Support)CatalogManager.Shared.InventoryManager.GetItem(item.id));
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class FishingLocationFeaturesManager {
		private readonly List<FishingLocationFeature> m_features;
		private readonly Dictionary<string, FishingLocationFeature> m_featuresMap;

		public FishingLocationFeaturesManager(XMLModel.Catalog catalog) {
			m_features = (catalog.FishingLocationFeaturesCatalog ?? new XMLModel.FishingLocationFeaturesCatalogFishingLocationFeature[0])
				.Select(item => new FishingLocationFeature(item)).ToList();
			// A duplicate feature id throws ArgumentException when the map is built.
			m_featuresMap = m_features.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_features.ForEach(item => item.SetCrossReferences());
		}

		public FishingLocationFeature GetFishingLocationFeature(string id) {
			IxleNor.Debug.Assert(m_featuresMap.ContainsKey(id), "Collection of [FishingLocationFeature] must contain requested object with ID: '" + id + "'");
			return m_featuresMap[id];
		}

		public FishingLocationFeature[] GetFishingLocationFeatures() {
			return m_features.ToArray();
		}
	}
}
