/*
 * Wraps a SpecificQC model as a condition without parameters, passing its money cost, description
 * and id selectors to the base.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class HurryByAskingHelpQC : BaseQCWithoutParams<SpecificQC>
    {
        public HurryByAskingHelpQC(SpecificQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id)
        {
        }
    }
}
