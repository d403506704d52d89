/*
 * Builds a fish-caught quest condition from its XML model, resolving an optional species and
 * exposing the required catch count through ICountableQuestCondition.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FishWasCaughtQC : BaseQCWithoutParams<XMLModel.FishWasCaughtQC>, ICountableQuestCondition
    {
        public FishSpecies FishSpecies { get; private set; }
        public int Count { get; private set; }
        public FishWasCaughtQC(XMLModel.FishWasCaughtQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id)
        {
            // Without a species link FishSpecies stays null, which ToString shows as any species.
            if(xmlModel.FishSpeciesLink != null)
                FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(xmlModel.FishSpeciesLink.id);
            Count = xmlModel.Count;
        }

        /// <summary>
        /// Satisfies ICountableQuestCondition by returning the stored Count.
        /// </summary>
        public int GetCount()
        {
            return Count;
        }

        public override string ToString()
        {
            // With no species and Count 5, the base text is followed by a FishSpecies line reading
            // Any FishSpecies and a Count line reading 5.
            return base.ToString() + ": \n\tFishSpecies: " + (FishSpecies == null ? "Any FishSpecies" : FishSpecies.XmlModel.Name) + "\n\tCount: "+ Count;
        }
    }

}
