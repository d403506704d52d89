/*
 * Quest condition for fishing at a friend's lake, keeping a count selector plus the linked
 * friend's id as a string.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FishingFriendLakeQC : BaseQCWithNumber<XMLModel.FishingFriendLakeQC>
    {
        public string FriendID { get; private set; }
        public FishingFriendLakeQC(XMLModel.FishingFriendLakeQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
            // FriendID stays null when the XML has no friend link.
            if(xmlModel.FriendLink != null)
                FriendID = xmlModel.FriendLink.id;
        }

        public override string ToString()
        {
            // Uses GetType().Name rather than base.ToString(), so only the type name and FriendID
            // appear, and a null FriendID prints as empty.
            return GetType().Name + ": \n\tFriendID: " + FriendID;
        }
    }
}
