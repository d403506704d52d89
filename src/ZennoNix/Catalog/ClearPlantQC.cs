/*
 * Adapts the XML model of a plant-clearing condition for the base class. The plant slot type is
 * resolved by link id through the shared slot types manager, and the required count is passed
 * alongside it.
 */
namespace ZennoNix.Catalog
{
    public class ClearPlantQC : BaseQCWithCustomObjectAndNumber<XMLModel.ClearPlantQC, PlantSlotType>
    {
        public ClearPlantQC(XMLModel.ClearPlantQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.PlantSlotTypeLink == null,
            qc => CatalogManager.Shared.PlantSlotTypesManager.GetSlotType(qc.PlantSlotTypeLink.id), qc => qc.Count)
        {
        }
    }
}
