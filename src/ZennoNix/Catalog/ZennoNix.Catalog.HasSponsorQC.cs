/*
 * Wraps an XMLModel.HasSponsorQC as a condition on one Sponsor, resolved from SponsorLink's id
 * through CatalogManager.Shared.SponsorsManager; CompleteForMoney is null when unspecified.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;

    public class HasSponsorQC : BaseQCWithCustomObject<XMLModel.HasSponsorQC, Sponsor>
    {
        public HasSponsorQC(XMLModel.HasSponsorQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.SponsorLink == null), qc => CatalogManager.Shared.SponsorsManager.GetSponsor(qc.SponsorLink.id))
        {
        }
    }
}
