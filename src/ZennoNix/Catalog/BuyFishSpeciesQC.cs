/*
 * Adapts the XML model of a fish-species purchase condition for the base class. The
 * money-completion value is null unless the model marks it specified, and the species is resolved
 * by link id through the shared catalog.
 */
namespace ZennoNix.Catalog
{
    public class BuyFishSpeciesQC : BaseQCWithCustomObject<XMLModel.BuyFishSpeciesQC, FishSpecies>
    {
        public BuyFishSpeciesQC(XMLModel.BuyFishSpeciesQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.FishSpeciesLink == null,
            qc => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(qc.FishSpeciesLink.id))
        {
        }
    }
}
