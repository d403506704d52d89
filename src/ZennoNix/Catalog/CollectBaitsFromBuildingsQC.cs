/*
 * Adapts the XML model of a condition for collecting baits from buildings. The base class receives
 * the id, description, optional money value and count.
 */
namespace ZennoNix.Catalog
{
    public class CollectBaitsFromBuildingsQC : BaseQCWithNumber<XMLModel.CollectBaitsFromBuildingsQC>
    {
        public CollectBaitsFromBuildingsQC(XMLModel.CollectBaitsFromBuildingsQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
        }
    }
}
