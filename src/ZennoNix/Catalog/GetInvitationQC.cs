/*
 * Quest condition for receiving a tournament invitation, resolved through the inventory manager
 * from the item link.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class GetInvitationQC : BaseQCWithCustomObject<XMLModel.GetInvitationQC, TournamentInvitation>
    {
        /// <summary>
        /// The resolver reads InventoryItemLink.id and so needs the link whose absence the
        /// predicate reports.
        /// </summary>
        public GetInvitationQC(XMLModel.GetInvitationQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id, 
            qc => (qc.InventoryItemLink == null), qc => CatalogManager.Shared.InventoryManager.GetTournamentInvitation(qc.InventoryItemLink.id))
        {
        }
    }
}
