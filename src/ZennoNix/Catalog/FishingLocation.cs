/*
 * Describes each fishing location. The constructor parses the camera position and water color text
 * straight away, while species weights, loot collection weights and location features are resolved
 * later by SetCrossReferences through the shared catalog managers. The manager wraps all locations
 * first, then SetCrossReferences walks them in catalog order, so the species, loot collection and
 * feature managers must exist before that call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A place to fish: its scene, the species and loots found there, its features.</summary>
	public class FishingLocation {
		public FishingLocation(XMLModel.FishingLocationsCatalogFishingLocation xmlModel) {
			XmlModel = xmlModel;
			CameraPosition = ParseFloats(xmlModel.CameraPosition, 3);
			WaterColorOverride = ParseFloats(xmlModel.WaterColorOverride, 4);
		}

		public XMLModel.FishingLocationsCatalogFishingLocation XmlModel { get; private set; }

		/// <summary>x, y, z of the scene's camera, or null to keep the scene's own.</summary>
		public float[] CameraPosition { get; private set; }

		/// <summary>r, g, b, a of the water, or null to keep the scene's own.</summary>
		public float[] WaterColorOverride { get; private set; }

		public FishSpeciesProbabilityWeights FishSpeciesProbabilities { get; private set; }

		public LootCollectionProbabilityWeights LootCollectionProbabilities { get; private set; }

		public FishingLocationFeature[] LocationFeatures { get; private set; }

		public void SetCrossReferences() {
			FishSpeciesProbabilities = new FishSpeciesProbabilityWeights(XmlModel.FishSpeciesProbabilities);
			LootCollectionProbabilities = new LootCollectionProbabilityWeights(XmlModel.LootCollectionProbabilities);
			// Features keep their catalog order, and a missing list gives an empty array.
			LocationFeatures = Array.ConvertAll(XmlModel.LocationFeatures ?? new XMLModel.CatalogLink[0],
				item => CatalogManager.Shared.FishingLocationFeaturesManager.GetFishingLocationFeature(item.id));
		}

		/// <summary>
		/// Splits on spaces and commas with empty entries dropped, so "1.5, 2 ,-3" gives [1.5, 2,
		/// -3]. Numbers use the invariant culture, so a decimal comma is read as a separator rather
		/// than as a decimal point.
		/// </summary>
		private static float[] ParseFloats(string text, int count) {
			if (string.IsNullOrEmpty(text)) {
				return null;
			}
			// float.Parse throws FormatException on any token that is not a number, for example
			// "1.5f".
			float[] result = Array.ConvertAll(text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries),
			                                  item => float.Parse(item, CultureInfo.InvariantCulture));
			IxleNor.Debug.Assert(result.Length == count, "Expected " + count + " numbers: '" + text + "'");
			return result;
		}

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class FishingLocationsManager {
		private readonly List<FishingLocation> m_locations;
		private readonly Dictionary<string, FishingLocation> m_locationsMap;

		public FishingLocationsManager(XMLModel.Catalog catalog) {
			m_locations = (catalog.FishingLocationsCatalog ?? new XMLModel.FishingLocationsCatalogFishingLocation[0])
				.Select(item => new FishingLocation(item)).ToList();
			m_locationsMap = m_locations.ToDictionary(item => item.XmlModel.id);
		}

		public void SetCrossReferences() {
			m_locations.ForEach(item => item.SetCrossReferences());
		}

		public FishingLocation GetFishingLocation(string id) {
			IxleNor.Debug.Assert(m_locationsMap.ContainsKey(id), "Collection of [FishingLocation] must contain requested object with ID: '" + id + "'");
			return m_locationsMap[id];
		}

		public FishingLocation[] GetAllFishingLocations() {
			return m_locations.ToArray();
		}
	}
}
