/*
 * Quest condition that carries only price, description and id, read from a shared SpecificQC
 * model.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FishEscapedQC : BaseQCWithoutParams<SpecificQC>
    {
        /// <summary>
        /// No extra selectors are passed because this condition has no parameters.
        /// </summary>
        public FishEscapedQC(SpecificQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id)
        {
        }
    }

}
