/*
 * Holds the XML slot lists of one map and turns them into slot objects in SetCrossReferences,
 * because each building slot looks up its slot type in the shared catalog while being built. Null
 * lists become empty arrays. Before that pass the slot arrays are null, so lookups and ToString
 * need it to have run.
 */
using System;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>
	/// A map of building slots (1-based Index) and plant slots. The slots are built in
	/// SetCrossReferences, since they look up their slot types.
	/// </summary>
	public class BaseMap {
		private readonly XMLModel.BaseMapBuildingSlot[] m_buildingSlotsXml;
		private readonly XMLModel.PlantSlot[] m_plantSlotsXml;
		private BuildingSlot[] m_buildingSlots;

		public BaseMap(XMLModel.BaseMapBuildingSlot[] buildingSlots, XMLModel.PlantSlot[] plantSlots) {
			m_buildingSlotsXml = buildingSlots ?? new XMLModel.BaseMapBuildingSlot[0];
			m_plantSlotsXml = plantSlots ?? new XMLModel.PlantSlot[0];
		}

		public PlantSlot[] PlantSlots { get; private set; }

		public virtual void SetCrossReferences() {
			m_buildingSlots = Array.ConvertAll(m_buildingSlotsXml, item => new BuildingSlot(item));
			PlantSlots = Array.ConvertAll(m_plantSlotsXml, item => new PlantSlot(item, this));
		}

		public BuildingSlot GetBuildingSlot(int index) {
			// Matches by Index, not by array position: with slots in XML order 3, 1, 2,
			// GetBuildingSlot(1) returns the second entry. An unknown index yields null from
			// Array.Find.
			BuildingSlot slot = Array.Find(m_buildingSlots, item => item.XmlModel.Index == index);
			IxleNor.Debug.Assert(slot != null, "Map has no building slot with index " + index);
			return slot;
		}

		public BuildingSlot[] GetAllBuildingSlots() {
			// A shallow copy: callers can reorder or replace entries without touching the map's
			// array, but the slot objects themselves are shared.
			return (BuildingSlot[])m_buildingSlots.Clone();
		}

		public override string ToString() {
			return "BuildingSlots: " + string.Join(", ", m_buildingSlots.Select(item => item.ToString()).ToArray())
			       + "\n\tPlantSlots: " + string.Join(", ", PlantSlots.Select(item => item.ToString()).ToArray());
		}
	}

	public class BuildingSlot {
		public BuildingSlot(XMLModel.BaseMapBuildingSlot xmlModel) {
			XmlModel = xmlModel;
			SlotType = CatalogManager.Shared.BuildingSlotTypesManager.GetSlotType(xmlModel.SlotTypeLink.id);
			Position = xmlModel.Position == null ? null : new Position(xmlModel.Position);
		}

		public XMLModel.BaseMapBuildingSlot XmlModel { get; private set; }

		public BuildingSlotType SlotType { get; private set; }

		public Position Position { get; private set; }

		public override string ToString() {
			return XmlModel.Index + "/" + SlotType;
		}
	}
}
