/*
 * Wraps an XMLModel.JoinTournamentQC as a counted condition on a Tournament, resolved by link id
 * through CatalogManager.Shared.TournamentsManager. It also copies the model's IsAdvanced flag.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;
    using System;

    public class JoinTournamentQC : BaseQCWithCustomObjectAndNumber<XMLModel.JoinTournamentQC, Tournament>
    {
        public JoinTournamentQC(XMLModel.JoinTournamentQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => (qc.TournamentLink == null), qc => CatalogManager.Shared.TournamentsManager.GetTournament(qc.TournamentLink.id), qc => qc.Count)
        {
            this.IsAdvanced = xmlModel.IsAdvanced;
        }

        public bool IsAdvanced { get; private set; }

        /// <summary>
        /// Appends "/True" or "/False" to the base class's text.
        /// </summary>
        public override string ToString() => 
            (base.ToString() + "/" + this.IsAdvanced);
    }
}
