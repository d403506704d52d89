/*
 * Wraps an XMLModel.HasInInventoryQC as a condition on an inventory item plus a Count. The item is
 * looked up by its link id through CatalogManager.Shared.InventoryManager.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;
    using System;

    public class HasInInventoryQC : BaseQCWithCustomObjectAndNumber<XMLModel.HasInInventoryQC, BaseInventoryItem>
    {
        public HasInInventoryQC(XMLModel.HasInInventoryQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.InventoryItemLink == null), qc => CatalogManager.Shared.InventoryManager.GetItem(qc.InventoryItemLink.id), qc => qc.Count)
        {
        }
    }
}
