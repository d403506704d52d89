/*
 * Adapts its XML model to BaseQCWithNumber and also keeps the linked friend's id as a plain string
 * rather than a resolved object.
 */
using System;

using ZennoNix.Catalog.XMLModel;

using Object = UnityEngine.Object;

namespace ZennoNix.Catalog
{
    public class VisitFriendQC : BaseQCWithNumber<ZennoNix.Catalog.XMLModel.VisitFriendQC>
    {
        /// <summary>
        /// Prints only the type name and FriendID; a null FriendID prints as empty text.
        /// </summary>
        public override string ToString() =>
            $"{GetType().Name}: \n\tFriendID: {FriendID}";

        public string FriendID {get; private set;}

        public VisitFriendQC(ZennoNix.Catalog.XMLModel.VisitFriendQC xmlModel) :
            base(xmlModel,
                 qc => qc.CompleteForMoneySpecified ? (int?)qc.CompleteForMoney : null,
                 qc => qc.Description,
                 qc => qc.id,
                 qc => qc.Count)
        {
            // Without FriendLink, FriendID stays null.
            if (xmlModel.FriendLink != null)
            {
                FriendID = xmlModel.FriendLink.id;
            }
        }
    }
}
