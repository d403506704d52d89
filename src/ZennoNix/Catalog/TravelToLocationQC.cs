/*
 * Adapts its XML model to BaseQCWithCustomObject, linking a FishingLocation looked up by id and
 * passing no count selector.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class TravelToLocationQC : BaseQCWithCustomObject<ZennoNix.Catalog.XMLModel.TravelToLocationQC, FishingLocation>
    {
        /// <summary>
        /// The LocationLink == null selector reports a missing link; the lookup selector reads
        /// LocationLink.id and so needs the link to be set.
        /// </summary>
        public TravelToLocationQC(ZennoNix.Catalog.XMLModel.TravelToLocationQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.LocationLink == null,
                 qc => CatalogManager.Shared.FishingLocationsManager.GetFishingLocation(qc.LocationLink.id)) {}
    }
}
