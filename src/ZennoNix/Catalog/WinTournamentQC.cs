/*
 * Adapts its XML model to BaseQCWithCustomObjectAndNumber with a linked Tournament and count, and
 * also copies the model's IsAdvanced flag, which ToString appends.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class WinTournamentQC : BaseQCWithCustomObjectAndNumber<ZennoNix.Catalog.XMLModel.WinTournamentQC, Tournament>
    {
        /// <summary>
        /// Set once in the constructor from the XML model; the private setter keeps outside code
        /// from changing it.
        /// </summary>
        public bool IsAdvanced {get; private set;}

        /// <summary>
        /// Appends a slash and the flag: if the base text is X, an advanced condition prints
        /// "X/True".
        /// </summary>
        public override string ToString() =>
            base.ToString() + $"/{IsAdvanced}";

        /// <summary>
        /// The lookup selector reads TournamentLink.id, so it relies on the link that the preceding
        /// selector checks for null.
        /// </summary>
        public WinTournamentQC(ZennoNix.Catalog.XMLModel.WinTournamentQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.TournamentLink == null,
                 qc => CatalogManager.Shared.TournamentsManager.GetTournament(qc.TournamentLink.id),
                 qc => qc.Count)
        {
            IsAdvanced = xmlModel.IsAdvanced;
        }
    }
}
