/*
 * Builds a fish-species-amount quest condition, resolving an optional lake and fish species from
 * the catalog managers and keeping the amount as the XML model object.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FishSpeciesAmountQC : BaseQCWithoutParams<XMLModel.FishSpeciesAmountQC>, IQuestCondition
    {
        public XMLModel.FishSpeciesAmount Amount { get; private set; }
        public Lake Lake { get; private set; }
        public FishSpecies FishSpecies { get; private set; }
        public FishSpeciesAmountQC(XMLModel.FishSpeciesAmountQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id)
        {
            // Lake stays null when the XML has no lake link, so callers must allow for a missing
            // lake.
            if(xmlModel.LakeLink != null)
                Lake = CatalogManager.Shared.PlayerSiteManager.GetLake(xmlModel.LakeLink.id);
            // FishSpecies stays null without a species link.
            if(xmlModel.FishSpeciesLink != null)
                FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(xmlModel.FishSpeciesLink.id);
            // Amount is the deserialized object itself, not a converted value.
            Amount = xmlModel.Amount;
        }
    }
}
