/*
 * Quest condition that carries only price, description and id, read from a shared SpecificQC
 * model.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FixItemQC : BaseQCWithoutParams<SpecificQC>
    {
        /// <summary>
        /// Passes no extra selectors because this condition has no parameters.
        /// </summary>
        public FixItemQC(SpecificQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id)
        {
        }
    }
}
