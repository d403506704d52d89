/*
 * Gift-giving quest condition with price, description, id and the number of gifts required.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class GiveGiftsQC : BaseQCWithNumber<XMLModel.GiveGiftsQC>
    {
        /// <summary>
        /// Price is null when CompleteForMoneySpecified is false.
        /// </summary>
        public GiveGiftsQC(XMLModel.GiveGiftsQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
        }
    }
}
