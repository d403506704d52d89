/*
 * Adapts the XML model of a findings-clearing condition for the base class, passing only the id,
 * description, optional money value and count.
 */
namespace ZennoNix.Catalog
{
    public class ClearingFindingsQC : BaseQCWithNumber<XMLModel.ClearingFindingsQC>
    {
        public ClearingFindingsQC(XMLModel.ClearingFindingsQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
        }
    }
}
