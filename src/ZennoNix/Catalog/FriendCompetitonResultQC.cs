/*
 * Friend competition result quest condition that copies a place threshold, a count and a
 * uniqueness flag from its XML model and exposes the count through ICountableQuestCondition.
 */
using System.Xml.Serialization;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
    public class FriendCompetitonResultQC : BaseQCWithoutParams<XMLModel.FriendCompetitonResultQC>, ICountableQuestCondition
    {
        /// <summary>
        /// Copied unchanged from the XML model's MinPlace, with no range check here.
        /// </summary>
        public int MinPlace { get; private set; }
        public int Count { get; private set; }
        /// <summary>
        /// Taken straight from the XML model's IsUniqueFriends flag.
        /// </summary>
        public bool IsUniqueFriends { get; private set; }
        
        public FriendCompetitonResultQC(XMLModel.FriendCompetitonResultQC xmlModel) : base(xmlModel,
            qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?) null, qc => qc.Description, qc => qc.id)
        {
            Count = xmlModel.Count;
            MinPlace = xmlModel.MinPlace;
            IsUniqueFriends = xmlModel.IsUniqueFriends;
        }
        
        /// <summary>
        /// Returns the stored Count to meet the ICountableQuestCondition contract.
        /// </summary>
        public int GetCount()
        {
            return Count;
        }
    }

}
