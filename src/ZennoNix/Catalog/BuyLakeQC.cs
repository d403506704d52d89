/*
 * Adapts the XML model of a lake purchase condition for the base class. The lake is resolved by
 * link id through the shared player site manager, and a money-completion value is kept only when
 * specified.
 */
namespace ZennoNix.Catalog
{
    public class BuyLakeQC : BaseQCWithCustomObject<XMLModel.BuyLakeQC, Lake>
    {
        public BuyLakeQC(XMLModel.BuyLakeQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.LakeLink == null,
            qc => CatalogManager.Shared.PlayerSiteManager.GetLake(qc.LakeLink.id))
        {
        }
    }
}
