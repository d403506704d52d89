/*
 * Wraps a deserialized quest condition for completing a fish species collection, passing the base
 * class selectors for price, description, id, the collection link and the required count.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class CompleteFishSpeciesCollectionQC :
        BaseQCWithCustomObjectAndNumber<XMLModel.CompleteFishSpeciesCollectionQC, FishSpeciesCollection>
    {
        /// <summary>
        /// Price is null unless the XmlSerializer Specified flag is set; the resolver reads the
        /// link's id, so it relies on the link that the null check reports.
        /// </summary>
        public CompleteFishSpeciesCollectionQC(XMLModel.CompleteFishSpeciesCollectionQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id,
            qc => (qc.FishSpeciesCollectionLink == null), qc => CatalogManager.Shared.FishSpeciesCollectionManager.GetFishSpeciesCollection(qc.FishSpeciesCollectionLink.id),
            qc => qc.Count)
        {
        }
    }
}
