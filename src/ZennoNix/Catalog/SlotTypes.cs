/*
 * Wraps the building-slot and plant-slot entries of the deserialized catalog in typed objects and
 * serves them by id. The two managers work the same way: each builds its dictionary once, in its
 * constructor, from its own catalog array, and treats a missing array as empty. Lookups assert
 * that the id is present before indexing.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>Kind of building slot ("buildingSlotType.*"): which buildings fit it.</summary>
	public class BuildingSlotType {
		public BuildingSlotType(XMLModel.SlotTypesCatalogSlotType xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.SlotTypesCatalogSlotType XmlModel { get; private set; }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	/// <summary>Kind of plant on a map (trees, bushes) that the player clears.</summary>
	public class PlantSlotType {
		public PlantSlotType(XMLModel.SlotTypesCatalogSlotType xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.SlotTypesCatalogSlotType XmlModel { get; private set; }

		public override string ToString() {
			return XmlModel.id;
		}
	}

	public class BuildingSlotTypesManager {
		private readonly Dictionary<string, BuildingSlotType> m_slotTypes;

		public BuildingSlotTypesManager(XMLModel.Catalog catalog) {
			// ToDictionary throws if two entries share an id. If the section is absent, the map is
			// empty and every later GetSlotType call fails its assert.
			m_slotTypes = (catalog.BuildingSlotTypesCatalog ?? new XMLModel.SlotTypesCatalogSlotType[0]).ToDictionary(item => item.id, item => new BuildingSlotType(item));
		}

		public BuildingSlotType GetSlotType(string id) {
			// Whatever the assert does, the dictionary indexer below still throws
			// KeyNotFoundException for an id that is not in the map.
			IxleNor.Debug.Assert(m_slotTypes.ContainsKey(id), "Collection of [BuildingSlotType] must contain requested object with ID: '" + id + "'");
			return m_slotTypes[id];
		}
	}

	public class PlantSlotTypesManager {
		private readonly Dictionary<string, PlantSlotType> m_slotTypes;

		public PlantSlotTypesManager(XMLModel.Catalog catalog) {
			m_slotTypes = (catalog.PlantSlotTypesCatalog ?? new XMLModel.SlotTypesCatalogSlotType[0]).ToDictionary(item => item.id, item => new PlantSlotType(item));
		}

		public PlantSlotType GetSlotType(string id) {
			IxleNor.Debug.Assert(m_slotTypes.ContainsKey(id), "Collection of [PlantSlotType] must contain requested object with ID: '" + id + "'");
			return m_slotTypes[id];
		}
	}
}
