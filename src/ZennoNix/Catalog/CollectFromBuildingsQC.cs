/*
 * Reads the XML model of a building-collection condition. It resolves an optional building and
 * stores either a coin amount or an item count, depending on which choice the model holds.
 * GetCount reports that amount for ICountableQuestCondition.
 */
namespace ZennoNix.Catalog
{
    public class CollectFromBuildingsQC : BaseQCWithoutParams<XMLModel.CollectFromBuildingsQC>, ICountableQuestCondition
    {
        public CollectFromBuildingsQC(XMLModel.CollectFromBuildingsQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id)
        {
            if (xmlModel.BuildingLink != null)
                Building = CatalogManager.Shared.BuildingManager.GetBuilding(xmlModel.BuildingLink.id);

            // Only one of Coins or Count is set, chosen by ItemElementName. Any other choice
            // leaves both null. Item is unboxed to int, so it must hold a boxed int.
            switch (xmlModel.ItemElementName)
            {
                case XMLModel.ItemChoiceType2.Coins:
                    Coins = (int)xmlModel.Item;
                    break;
                case XMLModel.ItemChoiceType2.Count:
                    Count = (int)xmlModel.Item;
                    break;
            }
        }

        public int GetCount()
        {
            // Coins wins over Count, and 1 is the fallback: Coins 500 gives 500, Count 3 alone
            // gives 3, and neither set gives 1.
            return Coins != null ? Coins.Value : (Count != null ? Count.Value : 1);
        }

        public Building Building { get; private set; }

        public int? Coins { get; private set; }

        public int? Count { get; private set; }
    }
}
