/*
 * Wraps a deserialized coin-earning quest condition, passing selectors for price, description, id
 * and the required Count.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class EarnCoinsQC : BaseQCWithNumber<XMLModel.EarnCoinsQC>
    {
        /// <summary>
        /// Price becomes null when CompleteForMoneySpecified is false, for example when the XML
        /// left it out.
        /// </summary>
        public EarnCoinsQC(XMLModel.EarnCoinsQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
        }
    }

}
