/*
 * Adapts the XML model of an inventory purchase condition for the base class. The base class gets
 * a missing-link check, an item lookup by link id through the shared inventory manager, and the
 * required count.
 */
namespace ZennoNix.Catalog
{
    public class BuyInventoryQC : BaseQCWithCustomObjectAndNumber<XMLModel.BuyInventoryQC, BaseInventoryItem>
    {
        public BuyInventoryQC(XMLModel.BuyInventoryQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.InventoryItemLink == null,
            qc => CatalogManager.Shared.InventoryManager.GetItem(qc.InventoryItemLink.id), qc => qc.Count)
        {
        }
    }
}
