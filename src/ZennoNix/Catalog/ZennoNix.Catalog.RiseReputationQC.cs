/*
 * Wraps an XMLModel.RiseReputationQC as a counted condition whose number comes from the model's
 * Reputation value.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class RiseReputationQC : BaseQCWithNumber<XMLModel.RiseReputationQC>
    {
        public RiseReputationQC(XMLModel.RiseReputationQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => qc.Reputation)
        {
        }
    }
}
