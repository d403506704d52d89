/*
 * Turns the XML model of a fish-catching condition into catalog objects and optional filters. Each
 * linked species, location or tackle is looked up once in the constructor through the shared
 * catalog manager, and an absent link leaves its property null. Flags and the minimum weight stay
 * null unless the model marks them specified. GetCount exposes the required catch count through
 * ICountableQuestCondition, and ToString prints the filters.
 */
namespace ZennoNix.Catalog
{
    public class CatchFishesQC : BaseQCWithoutParams<XMLModel.CatchFishesQC>, ICountableQuestCondition
    {
        public CatchFishesQC(XMLModel.CatchFishesQC xmlModel)
            : base(xmlModel, qc => qc.CompleteForMoneySpecified ? qc.CompleteForMoney : (int?)null, qc => qc.Description, qc => qc.id)
        {
            // Each link is checked before its id is read, because reading the id of an absent link
            // would throw; when a link is absent the property keeps its default of null.
            if (xmlModel.FishSpeciesLink != null)
                FishSpecies = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(xmlModel.FishSpeciesLink.id);
            if (xmlModel.LocationLink != null)
                FishingLocation = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation(xmlModel.LocationLink.id);
            if (xmlModel.LureLink != null)
                Lure = CatalogManager.Shared.InventoryManager.GetLure(xmlModel.LureLink.id);
            if (xmlModel.BaitLink != null)
                Baits = CatalogManager.Shared.InventoryManager.GetBaits(xmlModel.BaitLink.id);
            if (xmlModel.FishFoodLink != null)
                FishFood = CatalogManager.Shared.InventoryManager.GetFishFood(xmlModel.FishFoodLink.id);
            if (xmlModel.ReelLink != null)
                ReelAndLine = CatalogManager.Shared.InventoryManager.GetReelAndLine(xmlModel.ReelLink.id);
            if (xmlModel.RodLink != null)
                Rod = CatalogManager.Shared.InventoryManager.GetRod(xmlModel.RodLink.id);
            // Count is copied without a specified check, so a model that leaves it out yields
            // zero.
            Count = xmlModel.Count;
            // The Specified flags separate "not set" from false or zero: with IsMonsterSpecified
            // false, IsMonster stays null rather than becoming false.
            if (xmlModel.IsMonsterSpecified)
                IsMonster = xmlModel.IsMonster;
            if (xmlModel.WithHardROESpecified)
                WithHardROE = xmlModel.WithHardROE;
            if (xmlModel.IsTrophySpecified)
                IsTrophy = xmlModel.IsTrophy;
            if (xmlModel.WeightAtLeastSpecified)
                WeightAtLeast = xmlModel.WeightAtLeast;
        }

        public FishSpecies FishSpecies { get; private set; }

        public FishingLocation FishingLocation { get; private set; }

        public Lure Lure { get; private set; }

        public Baits Baits { get; private set; }

        public FishFood FishFood { get; private set; }

        public ReelAndLine ReelAndLine { get; private set; }

        public Rod Rod { get; private set; }

        public int Count { get; private set; }

        public bool? IsMonster { get; private set; }

        public bool? WithHardROE { get; private set; }

        public bool? IsTrophy { get; private set; }

        public float? WeightAtLeast { get; private set; }

        /// <summary>
        /// Returns the stored Count unchanged, the same value the constructor read from the model.
        /// </summary>
        public int GetCount()
        {
            return Count;
        }

        public override string ToString()
        {
            // Null links print as "Any ..." text, and the FishingLocation line is labelled "Lake".
            // A null nullable flag adds empty text to the string, so an unset IsMonster prints as
            // "IsMonster: " with nothing after it.
            return base.ToString() + ": \n"
                + "\tFishSpecies: " + (FishSpecies == null ? "Any FishSpecies" : FishSpecies.XmlModel.Name) + "\n"
                + "\tLake: " + (FishingLocation == null ? "Any Lake" : FishingLocation.XmlModel.Name) + "\n"
                + "\tLure: " + (Lure == null ? "Any Lure" : Lure.XmlModel.Title) + "\n"
                + "\tBait: " + (Baits == null ? "Any Bait" : Baits.XmlModel.Title) + "\n"
                + "\tFishFood: " + (FishFood == null ? "Any FishFood" : FishFood.XmlModel.Title) + "\n"
                + "\tReelAndLine: " + (ReelAndLine == null ? "Any ReelAndLine" : ReelAndLine.XmlModel.Title) + "\n"
                + "\tRod: " + (Rod == null ? "Any Rod" : Rod.XmlModel.Title) + "\n"
                + "\tCount: " + Count + "\n"
                + "\tIsMonster: " + IsMonster + "\n"
                + "\tWithHardROE: " + WithHardROE;
        }
    }
}
