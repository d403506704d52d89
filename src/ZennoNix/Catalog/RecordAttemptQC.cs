/*
 * Wraps an XMLModel.RecordAttemptQC as a counted condition, with Count passed as its number. It
 * also keeps the linked friend's id when the model has a FriendLink.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;
    using System;

    public class RecordAttemptQC : BaseQCWithNumber<XMLModel.RecordAttemptQC>
    {
        public RecordAttemptQC(XMLModel.RecordAttemptQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
            // Without a FriendLink, FriendID stays null, and ToString then prints it as empty
            // text.
            if (xmlModel.FriendLink != null)
            {
                this.FriendID = xmlModel.FriendLink.id;
            }
        }

        public string FriendID { get; private set; }

        public override string ToString() => 
            (base.GetType().Name + ": \n\tFriendID: " + this.FriendID);
    }
}
