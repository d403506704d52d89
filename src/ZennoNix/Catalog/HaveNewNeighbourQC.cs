/*
 * Wraps a SpecificQC model as a condition without parameters; CompleteForMoney becomes null unless
 * CompleteForMoneySpecified is set.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class HaveNewNeighbourQC : BaseQCWithoutParams<SpecificQC>
    {
        public HaveNewNeighbourQC(SpecificQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id)
        {
        }
    }
}
