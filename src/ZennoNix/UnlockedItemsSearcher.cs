/*
 * Finds catalog inventory items whose unlock result flips from locked to unlocked between two
 * profiles. For a level-up, the profile is compared with a clone one level lower; for a sponsor,
 * it is compared with a clone that also has that sponsor. GetNewItems does the comparison, and
 * SortItemsByPrice orders each result with the most expensive first. GetSponsoredItems and
 * IsProfileHasSponsorsForUnlockConditionVariants instead inspect sponsor conditions directly.
 */
using System.Collections.Generic;
using log4net;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace ZennoNix
{
    internal class UnlockedItemsSearcher
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(UnlockedItemsSearcher));

        public static BaseInventoryItem[] SearchUnlockedItems(UPProfile profile)
        {
            // Only the clone is modified, so the caller's profile is unchanged. A profile at level
            // 0 or below has no lower level to compare against and yields an empty array.
            UPProfile oldProfile = profile.CloneProfile();
            if (oldProfile.Level > 0)
            {
                oldProfile.Level -= 1;
            }
            else
            {
                return new BaseInventoryItem[0];
            }
            List<BaseInventoryItem> results = GetNewItems(oldProfile, profile);
            return SortItemsByPrice(results);
        }

        public static BaseInventoryItem[] SearchSponsorUnlockedItems(UPProfile profile, Sponsor sponsor)
        {
            // The sponsor must be absent from the profile; only the clone receives it.
            IxleNor.Debug.Assert(!profile.Sponsors.IsObjectExists(sponsor.XmlModel.id));
            UPProfile profileWithSponsor = profile.CloneProfile();
            profileWithSponsor.Sponsors.AddObject(sponsor);
            List<BaseInventoryItem> results = GetNewItems(profile, profileWithSponsor);
            return SortItemsByPrice(results);
        }

        public static BaseInventoryItem[] GetSponsoredItems(Sponsor sponsor)
        {
            List<BaseInventoryItem> results = new List<BaseInventoryItem>();
            BaseInventoryItem[] allItems = CatalogManager.Shared.InventoryManager.GetAllItems();
            foreach (BaseInventoryItem item in allItems)
            {
                // Items are expected to have at most one unlock variant, and items with no variant
                // are skipped.
                IxleNor.Debug.Assert(item.UnlockConditionVariants.ConditionVariants.Length <= 1);
                if (item.UnlockConditionVariants.ConditionVariants.Length == 0)
                {
                    continue;
                }
                // An item matches when any condition in any of its variants is a sponsor condition
                // listing a sponsor with the same id.
                if (System.Array.Exists(
                        item.UnlockConditionVariants.ConditionVariants,
                        (UnlockCondition variant) => System.Array.Exists(
                            variant.Conditions,
                            (object condition) => condition is SponsortsCondition && System.Array.Exists(
                                ((SponsortsCondition)condition).Sponsors,
                                (Sponsor sponsorObj) => sponsorObj.XmlModel.id.Equals(sponsor.XmlModel.id)))))
                {
                    results.Add(item);
                }
            }
            LOG.Debug("GetSponsoredItems: " + sponsor.XmlModel.id + "/" + results.Count);
            return SortItemsByPrice(results);
        }

        private static BaseInventoryItem[] SortItemsByPrice(List<BaseInventoryItem> items)
        {
            // Sorts descending by Money, and by Coins when Money is equal. For example, Money 5
            // with Coins 0 comes before Money 2 with Coins 100, which comes before Money 2 with
            // Coins 50. List.Sort is unstable, so items equal in both keys have no fixed order.
            items.Sort((x, y) =>
            {
                if (x.Cost.XmlModel.Money != y.Cost.XmlModel.Money)
                {
                    return y.Cost.XmlModel.Money.CompareTo(x.Cost.XmlModel.Money);
                }
                else
                {
                    return (y.Cost.XmlModel.Coins.CompareTo(x.Cost.XmlModel.Coins));
                }
            });
            return items.ToArray();
        }

        private static List<BaseInventoryItem> GetNewItems(UPProfile oldProfile, UPProfile newProfile)
        {
            List<BaseInventoryItem> results = new List<BaseInventoryItem>();
            BaseInventoryItem[] allItems = CatalogManager.Shared.InventoryManager.GetAllItems();
            foreach (BaseInventoryItem item in allItems)
            {
                IxleNor.Debug.Assert(item.UnlockConditionVariants.ConditionVariants.Length <= 1);
                if (item.UnlockConditionVariants.ConditionVariants.Length == 0)
                {
                    continue;
                }
                // Only the first variant's result is read, which matches the assert of at most one
                // variant. An item counts as new when it is unlocked for the new profile but not
                // for the old one.
                if (UnlockConditionChecker.CheckUnlockCondition(item.UnlockConditionVariants, newProfile)[0].Result && !UnlockConditionChecker.CheckUnlockCondition(item.UnlockConditionVariants, oldProfile)[0].Result)
                {
                    results.Add(item);
                }
            }
            return results;
        }

        /// <summary>
        /// Returns true unless some sponsor condition, in any variant, names a sponsor the profile
        /// lacks. Conditions of other kinds are ignored, and an empty variant list gives true.
        /// </summary>
        public static bool IsProfileHasSponsorsForUnlockConditionVariants(UPProfile profile, UnlockConditionVariants unlockConditionVariants)
        {
            foreach (UnlockCondition variant in unlockConditionVariants.ConditionVariants)
            {
                foreach (object condition in variant.Conditions)
                {
                    if (condition is SponsortsCondition)
                    {
                        SponsortsCondition sponsortsCondition = (SponsortsCondition)condition;
                        foreach (Sponsor conditionSponsor in sponsortsCondition.Sponsors)
                        {
                            if (!System.Array.Exists(
                                    profile.Sponsors.Objects,
                                    (Sponsor sponsor) => sponsor.XmlModel.id.Equals(conditionSponsor.XmlModel.id)))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
