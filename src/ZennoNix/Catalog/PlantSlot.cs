/*
 * Wraps one XML plant slot, resolving its slot type from the catalog and the building slots it
 * blocks from the map that owns it.
 */
using System;
using System.Linq;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class PlantSlot {
		public PlantSlot(XMLModel.PlantSlot xmlModel, BaseMap baseMap) {
			XmlModel = xmlModel;
			SlotType = CatalogManager.Shared.PlantSlotTypesManager.GetSlotType(XmlModel.SlotTypeLink.id);
			// A missing BlockedBuildingSlots element or link list gives an empty array, so callers
			// can iterate without null checks.
			if (XmlModel.BlockedBuildingSlots != null && XmlModel.BlockedBuildingSlots.BlockedBuildingSlotLink != null) {
				BlockedBuildingSlots = Array.ConvertAll(XmlModel.BlockedBuildingSlots.BlockedBuildingSlotLink,
				                                        item => baseMap.GetBuildingSlot(item.index));
			} else {
				BlockedBuildingSlots = new BuildingSlot[] {};
			}
		}

		public XMLModel.PlantSlot XmlModel { get; private set; }

		public PlantSlotType SlotType { get; private set; }

		public BuildingSlot[] BlockedBuildingSlots { get; private set; }

		public override string ToString() {
			string result = XmlModel.Index + "/" + SlotType + "\n\tBlockedBuildingSlots: ";
			return BlockedBuildingSlots.Aggregate(result, (current, item) => current + ("\n\t\t" + item));
		}
	}
}
