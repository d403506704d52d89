/*
 * Copies an XML bait-generation rule: amount, collection period, and the bait type resolved
 * through CatalogManager.Shared.InventoryManager when constructed.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class BaitGeneration
	{
		public BaitGeneration(BuildingBaitGeneration xmlModel)
		{
			Amount = xmlModel.Amount;
			CollectionPeriod = xmlModel.CollectionPeriod;
			GeneratedBaits = CatalogManager.Shared.InventoryManager.GetBaits(xmlModel.BaitItemLink.id);
		}
		
		public float Amount { get; private set; }
		public float CollectionPeriod { get; private set; }
		public Baits GeneratedBaits { get; private set; }
		
		public override string ToString()
		{
			return "BaitGeneration: " + Amount + "/" + CollectionPeriod + "/" + GeneratedBaits;
		}
	}
}
