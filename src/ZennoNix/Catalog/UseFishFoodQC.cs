/*
 * Adapts its XML model to BaseQCWithCustomObjectAndNumber, with a FishFood fetched from
 * InventoryManager by link id plus a count.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class UseFishFoodQC : BaseQCWithCustomObjectAndNumber<ZennoNix.Catalog.XMLModel.UseFishFoodQC, FishFood>
    {
        /// <summary>
        /// The lookup selector reads FishFoodLink.id, so it relies on the link that the preceding
        /// selector checks for null.
        /// </summary>
        public UseFishFoodQC(ZennoNix.Catalog.XMLModel.UseFishFoodQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.FishFoodLink == null,
                 qc => CatalogManager.Shared.InventoryManager.GetFishFood(qc.FishFoodLink.id),
                 qc => qc.Count) {}
    }
}
