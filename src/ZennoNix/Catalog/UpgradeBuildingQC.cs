/*
 * Adapts its XML model to BaseQCWithCustomObjectAndNumber, with a Building fetched from
 * BuildingManager by link id plus a count.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class UpgradeBuildingQC : BaseQCWithCustomObjectAndNumber<ZennoNix.Catalog.XMLModel.UpgradeBuildingQC, Building>
    {
        /// <summary>
        /// The BuildingLink null check and the lookup form a pair: the lookup reads BuildingLink.id
        /// and needs a non-null link.
        /// </summary>
        public UpgradeBuildingQC(ZennoNix.Catalog.XMLModel.UpgradeBuildingQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.BuildingLink == null,
                 qc => CatalogManager.Shared.BuildingManager.GetBuilding(qc.BuildingLink.id),
                 qc => qc.Count) {}
    }
}
