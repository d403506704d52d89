/*
 * Quest condition for having a fish species in inventory, resolving the species from the fish
 * species manager.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class HasFishInInventoryQC : BaseQCWithCustomObject<XMLModel.HasFishInInventoryQC, FishSpecies>
    {
        /// <summary>
        /// The resolver reads FishSpeciesLink.id and so needs the link whose absence the predicate
        /// reports.
        /// </summary>
        public HasFishInInventoryQC(XMLModel.HasFishInInventoryQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id,
            qc => (qc.FishSpeciesLink == null), qc => CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(qc.FishSpeciesLink.id))
        {
        }
    }

}
