/*
 * Wraps an XMLModel.NoInInventoryQC as a condition on one inventory item, resolved from
 * InventoryItemLink's id through CatalogManager.Shared.InventoryManager, with no count.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class NoInInventoryQC : BaseQCWithCustomObject<XMLModel.NoInInventoryQC, BaseInventoryItem>
    {
        public NoInInventoryQC(XMLModel.NoInInventoryQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.InventoryItemLink == null), qc => CatalogManager.Shared.InventoryManager.GetItem(qc.InventoryItemLink.id))
        {
        }
    }
}
