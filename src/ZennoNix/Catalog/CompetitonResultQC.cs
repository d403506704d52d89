/*
 * Reads the XML model of a competition-result condition, which keeps a required count and a
 * minimum place. GetCount returns the count for ICountableQuestCondition.
 */
namespace ZennoNix.Catalog
{
    public class CompetitonResultQC : BaseQCWithoutParams<XMLModel.CompetitonResultQC>, ICountableQuestCondition
    {
        public CompetitonResultQC(XMLModel.CompetitonResultQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id)
        {
            Count = xmlModel.Count;
            MinPlace = xmlModel.MinPlace;
        }

        public int GetCount()
        {
            return Count;
        }

        /// <summary>
        /// Copied unchanged from the model in the constructor; nothing in this class uses it for
        /// any check.
        /// </summary>
        public int MinPlace { get; private set; }

        public int Count { get; private set; }
    }
}
