/*
 * Wraps an XMLModel.HelpFriendInBuildingsQC as a counted condition, with Count passed as its
 * number. It also records the linked friend's id when the model carries a FriendLink.
 */
namespace ZennoNix.Catalog
{
    using ZennoNix.Catalog.XMLModel;
    using System;

    public class HelpFriendInBuildingsQC : BaseQCWithNumber<XMLModel.HelpFriendInBuildingsQC>
    {
        public HelpFriendInBuildingsQC(XMLModel.HelpFriendInBuildingsQC xmlModel) : base(xmlModel, qc => (!qc.CompleteForMoneySpecified ? ((int?) null) : new int?(qc.CompleteForMoney)), qc => qc.Description, qc => qc.id, qc => qc.Count)
        {
            // FriendLink is optional; when it is absent, FriendID stays null and prints as empty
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
