/*
 * Feeds the XML field map's building and plant slots into BaseMap and prefixes its text dump with
 * a label.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog {
	public class FieldMap : BaseMap {
		public FieldMap(XMLModel.FieldMap xmlModel) : base(xmlModel.BuildingSlots, xmlModel.PlantSlots) {
		}

		public override string ToString() {
			return "FieldMap:\n" + base.ToString();
		}
	}
}
