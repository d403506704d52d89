/*
 * Wraps a cost entry; a missing entry becomes a new XMLModel.Cost, so XmlModel is never null and
 * ToString can always read Coins and Money.
 */
namespace ZennoNix.Catalog {
	/// <summary>A price in coins and/or money (shiners).</summary>
	public class InventoryItemCost {
		public InventoryItemCost(XMLModel.Cost xmlModel) {
			XmlModel = xmlModel ?? new XMLModel.Cost();
		}

		public XMLModel.Cost XmlModel { get; private set; }

		public override string ToString() {
			return "Cost: " + XmlModel.Coins + " coins/" + XmlModel.Money + " money";
		}
	}
}
