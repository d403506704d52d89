/*
 * Wraps an XMLModel.SellInventoryQC as a condition on an inventory item plus a Count. The item is
 * looked up by link id through CatalogManager.Shared.InventoryManager.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;
    using System;

    public class SellInventoryQC : BaseQCWithCustomObjectAndNumber<XMLModel.SellInventoryQC, BaseInventoryItem>
    {
        public SellInventoryQC(XMLModel.SellInventoryQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.InventoryItemLink == null), qc => CatalogManager.Shared.InventoryManager.GetItem(qc.InventoryItemLink.id), qc => qc.Count)
        {
        }
    }
}
