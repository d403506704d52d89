/*
 * Wraps a deserialized quest condition for completing a loots collection, passing the base class
 * selectors for price, description, id, the collection link and the count.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class CompleteLootsCollectionQC : BaseQCWithCustomObjectAndNumber<XMLModel.CompleteLootsCollectionQC, LootsCollection>
    {
        /// <summary>
        /// The resolver reads LootCollectionLink.id, so it needs a link; the preceding predicate
        /// tells the base when that link is absent.
        /// </summary>
        public CompleteLootsCollectionQC(XMLModel.CompleteLootsCollectionQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id, 
            qc => (qc.LootCollectionLink == null), qc => CatalogManager.Shared.LootsCollectionsManager.GetLootsCollection(qc.LootCollectionLink.id),
            qc => qc.Count)
        {
        }
    }

}
