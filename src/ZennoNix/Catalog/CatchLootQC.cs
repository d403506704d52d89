/*
 * Adapts the XML model of a loot-catching condition for the base class. It passes a fishing
 * location, resolved by link id through the shared catalog, together with the required count.
 */
namespace ZennoNix.Catalog
{
    public class CatchLootQC : BaseQCWithCustomObjectAndNumber<XMLModel.CatchLootQC, FishingLocation>
    {
        public CatchLootQC(XMLModel.CatchLootQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.LocationLink == null,
    qc => CatalogManager.Shared.FishingLocationsManager.GetFishingLocation(qc.LocationLink.id), qc => qc.Count)
        {
        }
    }
}
