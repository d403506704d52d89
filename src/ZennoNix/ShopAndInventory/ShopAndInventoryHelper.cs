/*
 * Static helpers that build shop and inventory UI text from game state. Unlock conditions are
 * checked against the current profile taken from the UserProfileManager singleton. The unmet
 * terms, sorted by term type, become either a short button title or one long action-sheet label
 * per requirement. FillActionSheetForBuyableEntity fills a sheet in a fixed order: extra lock
 * reasons, then a missing-funds label with a top-up button, then unmet unlock conditions. The
 * remaining helpers format collection periods, pick a description from value ranges, report an
 * already-owned lock, show item details in a sheet and list the fish a bait or lure attracts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using IxleNor;
using Asset = ZennoNix.Catalog.XMLModel.Asset;
using BaseInventoryItem = ZennoNix.Catalog.BaseInventoryItem;
using Cost = ZennoNix.Catalog.XMLModel.Cost;
using UserProfileResourcesHelper = ZennoNix.UserProfile.UserProfileResourcesHelper;

namespace ZennoNix.ShopAndInventory
{
	public class ShopAndInventoryHelper
	{
        private void debug(){}

		/// <summary>
		/// Extracts the cost.
		/// </summary>
		/// <param name='cost'>Cost.</param>
		/// <param name='amount'>Amount.</param>
		/// <param name='currency'>Currency.</param>
		public static void ExtractCost(Cost cost, out int amount, out Currency currency)
		{
		    // Delegates to UserProfileResourcesHelper, so a catalog Cost is split into amount and
		    // currency the same way everywhere it is read.
		    UserProfileResourcesHelper.ExtractCost(cost, out amount, out currency);
		}

        public static UnlockConditionCheckingResult CheckUnlockConditionVariantsNullable(UnlockConditionVariants locks)
        {
            // Null or empty variants mean there is nothing to check. Callers treat the null result
            // as no locks: GetLockedButtonTitle gives an empty title and
            // FillActionSheetForCheckResult adds nothing.
            if (locks == null || locks.ConditionVariants.Length == 0)
            {
                return null;
            }

            var profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
            // Only element 0 of the results returned by CheckUnlockCondition is used.
            return UnlockConditionChecker.CheckUnlockCondition(locks, profile)[0];
        }

        public static string GetLockedButtonTitle(UnlockConditionCheckingResult checkResult)
        {
            if (checkResult == null)
            {
                return string.Empty;
            }


            // Keeps only unmet terms and sorts them by the numeric value of their type, so the
            // same term is shown first however the conditions were listed. The query is lazy and
            // runs again for FirstOrDefault and for Count.
            var terms = checkResult.Terms.Where(term => !term.Result).OrderBy(term => (int) term.Type);
            
            var title = string.Empty;
            var firstTerm = terms.FirstOrDefault();
            if (firstTerm != null)
            {
                title = GetShortTextForTerm(firstTerm);

                // With more than one unmet term the title ends in "...". For example, two unmet
                // terms give the short text of the one with the lower type value followed by
                // "...".
                if (terms.Count() > 1)
                {
                    title += "...";
                }
            }

            return title;
        }

        /// <summary>
        /// Builds one short string for a term. Sponsor and item terms show only their first
        /// required entry, and a quest term uses a fixed text without the quest's name. An
        /// unhandled type hits the assertion in the default branch and otherwise leaves the result
        /// empty.
        /// </summary>
        public static string GetShortTextForTerm(IUCTerm term)
        {
            var resultText = string.Empty;
            switch (term.Type)
            {
                case UCTermType.UCTT_LEVEL:
                    {
                        var levelTerm = term as UCTermLevel;
                        Debug.Assert(levelTerm != null);

                        resultText = Localization.Translate("IDS_UNLOCK_CONDITION_LEVEL_SHORT", levelTerm.RequiredValue);
                        break;
                    }
                case UCTermType.UCTT_NEIGHBOURSNUMBER:
                    {
                        var neighboursTerm = term as UCTermNeighboursNumber;
                        Debug.Assert(neighboursTerm != null);

                        resultText = Localization.Translate("IDS_UNLOCK_CONDITION_NEIGHBOURSNUMBER_SHORT", neighboursTerm.RequiredValue);
                        break;
                    }
                case UCTermType.UCTT_SPONSORS:
                    {
                        var sponsorsTerm = term as UCTermSponsors;
                        Debug.Assert(sponsorsTerm != null);

                        var firstSponsor = sponsorsTerm.RequiredSponsors.FirstOrDefault();
                        Debug.Assert(firstSponsor != null);
                        // Sponsor names are localization keys and are translated here, while the
                        // item branch below shows Title as is.
                        resultText = Localization.Translate(firstSponsor.XmlModel.Name);

                        break;
                    }
                case UCTermType.UCTT_ITEMS:
                    {
                        var itemsTerm = term as UCTermItems;
                        Debug.Assert(itemsTerm != null);

                        var firstItem = itemsTerm.RequiredItems.FirstOrDefault();
                        Debug.Assert(firstItem != null);
                        resultText = firstItem.Title;

                        break;
                    }
                case UCTermType.UCTT_QUEST:
                    {
                        resultText = Localization.Translate("IDS_UNLOCK_CONDITION_QUEST_SHORT");
                        break;
                    }
                default:
                    Debug.Assert(false, "Unhandled unlock condition term", "term:{0}", term);
                    break;
            }

            return resultText;
        }

        /// <summary>
        /// Returns one line for a level or neighbours term and one line per required sponsor, item
        /// or quest, so the array length depends on the term. An unhandled type leaves the array
        /// empty after the assertion.
        /// </summary>
        public static string[] GetLongTextForTerm(IUCTerm term)
        {
            var resultText = new List<string>();
            switch (term.Type)
            {
                case UCTermType.UCTT_LEVEL:
                    {
                        var levelTerm = term as UCTermLevel;
                        Debug.Assert(levelTerm != null);

                        resultText.Add(Localization.Translate("IDS_UNLOCK_CONDITION_LEVEL_LONG", levelTerm.RequiredValue));
                        break;
                    }
                case UCTermType.UCTT_NEIGHBOURSNUMBER:
                    {
                        var neighboursTerm = term as UCTermNeighboursNumber;
                        Debug.Assert(neighboursTerm != null);

                        // A required value of exactly 1 selects the LONG_1 key, and any other
                        // value, including 0 or 3, selects LONG_2. The number itself is passed as
                        // the format argument.
                        resultText.Add(Localization.Translate(neighboursTerm.RequiredValue != 1 ? "IDS_UNLOCK_CONDITION_NEIGHBOURSNUMBER_LONG_2" : "IDS_UNLOCK_CONDITION_NEIGHBOURSNUMBER_LONG_1", neighboursTerm.RequiredValue));
                        break;
                    }
                case UCTermType.UCTT_SPONSORS:
                    {
                        var sponsorsTerm = term as UCTermSponsors;
                        Debug.Assert(sponsorsTerm != null);

                        foreach (var sponsor in sponsorsTerm.RequiredSponsors)
                        {
                            resultText.Add(Localization.Translate("IDS_UNLOCK_CONDITION_SPONSORS_LONG", Localization.Translate(sponsor.XmlModel.Name)));
                        }

                        break;
                    }
                case UCTermType.UCTT_ITEMS:
                    {
                        var itemsTerm = term as UCTermItems;
                        Debug.Assert(itemsTerm != null);

                        foreach (var item in itemsTerm.RequiredItems)
                        {
                            resultText.Add(Localization.Translate("IDS_UNLOCK_CONDITION_ITEM_LONG", item.Title));
                        }

                        break;
                    }
                case UCTermType.UCTT_QUEST:
                    {
                        var questTerm = term as UCTermQuests;
                        Debug.Assert(questTerm != null);

                        foreach (var quest in questTerm.RequiredQuests)
                        {
                            // Quest names are translated before being inserted, as sponsor names
                            // are.
                            resultText.Add(Localization.Translate("IDS_UNLOCK_CONDITION_QUEST_LONG", Localization.Translate(quest.XmlModel.Name)));
                        }
                        break;
                    }
                default:
                    Debug.Assert(false, "Unhandled unlock condition term", "term:{0}", term);
                    break;
            }

            return resultText.ToArray();
        }

        public static void FillActionSheetForCheckResult(UnlockConditionCheckingResult checkResult, iGUISmartPrefab_ActionSheet sheet)
        {
            if (checkResult == null)
            {
                return;
            }

            // Uses the same unmet-term filter and type order as GetLockedButtonTitle, so the term
            // hinted at on the button is listed first on the sheet.
            var terms = checkResult.Terms.Where(term => !term.Result).OrderBy(term => (int) term.Type);
            foreach(var term in terms)
            {
                var labels = GetLongTextForTerm(term);
                foreach (var label in labels)
                {
                    sheet.AddLabel(label);
                }
            }
        }

        public static void FillActionSheetWithCostCheck(iGUISmartPrefab_ActionSheet sheet, Cost buyCost, System.Action getShinersAction, System.Action getCoinsAction)
        {
            int amount;
            Currency currency;
            ExtractCost(buyCost, out amount, out currency);

            // Splits the catalog cost and then reuses the amount-and-currency overload.
            FillActionSheetWithCostCheck(sheet, amount, currency, getShinersAction, getCoinsAction);
        }

        public static void FillActionSheetWithCostCheck(iGUISmartPrefab_ActionSheet sheet, int costAmount, Currency costCurrency, System.Action getShinersAction, System.Action getCoinsAction)
        {
            // Adds nothing when the player can pay. Otherwise it adds a missing-funds label
            // followed by a top-up button for the cost currency.
            var haveMoney = GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.HaveEnoughMoneyOrCoins(costAmount, costCurrency);
            if (!haveMoney)
            {
                sheet.AddLabel(Localization.Translate("IDS_UNLOCK_CONDITION_NO_MONEY"));
                FillActionSheetWithGetMoreMoneyOrCoinsButton(sheet, costAmount, costCurrency, getShinersAction, getCoinsAction);
            }
        }

        public static void FillActionSheetWithGetMoreMoneyOrCoinsButton(iGUISmartPrefab_ActionSheet sheet, int costAmount, Currency costCurrency, System.Action getShinersAction, System.Action getCoinsAction)
        {
            // Only Money and Coins costs get a button; any other currency leaves the sheet with
            // just the missing-funds label.
            if (costCurrency == Currency.Money)
            {
                sheet.AddButton(Localization.Translate("IDS_BUTTON_GET_SHINERS"), string.Empty, costCurrency, true, () =>
                    {
                        // The sheet is dismissed before the callback runs, and when the callback
                        // is null the button only closes the sheet.
                        sheet.Dismiss();

                        if (getShinersAction != null)
                        {
                            getShinersAction();
                        }
                    });
                    
            }
            else if (costCurrency == Currency.Coins)
            {
                
                sheet.AddButton(Localization.Translate("IDS_BUTTON_GET_COINS"), string.Empty, costCurrency, true, () =>
                    {
                        sheet.Dismiss();
                        if (getCoinsAction != null)
                        {
                            getCoinsAction();
                        }
                    });
            }
        }

        public static void FillActionSheetWithAdditionalLocks(iGUISmartPrefab_ActionSheet sheet, AdditionalLockReason[] additionalLocks)
        {
            // A null array, which GetAdditionalLocksForPropertyItem returns when nothing blocks,
            // adds no labels.
            if (additionalLocks != null)
            {
                foreach (var lockReason in additionalLocks)
                {
                    sheet.AddLabel(lockReason.LongDescription);
                }
            }
        }

        public static void FillActionSheetWithLockConditionsCheck(iGUISmartPrefab_ActionSheet sheet, UnlockConditionVariants lockConditions)
        {
            var checkResult = CheckUnlockConditionVariantsNullable(lockConditions);
            FillActionSheetForCheckResult(checkResult, sheet);
        }

        public static void FillActionSheetForBuyableEntity(iGUISmartPrefab_ActionSheet sheet, AdditionalLockReason[] additionalLocks, UnlockConditionVariants lockConditions, Cost buyCost, System.Action getShinersAction, System.Action getCoinsAction)
        {
            // Labels appear in call order: extra locks first, then funds, then unmet unlock
            // conditions. The other overload is the same except that it takes the cost already
            // split.
            FillActionSheetWithAdditionalLocks(sheet, additionalLocks);
            FillActionSheetWithCostCheck(sheet, buyCost, getShinersAction, getCoinsAction);
            FillActionSheetWithLockConditionsCheck(sheet, lockConditions);
        }

        public static void FillActionSheetForBuyableEntity(iGUISmartPrefab_ActionSheet sheet, AdditionalLockReason[] additionalLocks, UnlockConditionVariants lockConditions, int costAmount, Currency costCurrency, System.Action getShinersAction, System.Action getCoinsAction)
        {
            FillActionSheetWithAdditionalLocks(sheet, additionalLocks);
            FillActionSheetWithCostCheck(sheet, costAmount, costCurrency, getShinersAction, getCoinsAction);
            FillActionSheetWithLockConditionsCheck(sheet, lockConditions);
        }

        public static string GetCollectionPeriodString(float collectionPeriod)
        {
            var result = string.Empty;
            // Counts how many time units are already in the text.
            var counter = 0;

            // collectionPeriod is in minutes.
            var span = TimeSpan.FromMinutes(collectionPeriod);
            if (span.Days > 0)
            {
				result += Localization.Translate("IDS_ITEM_DESC_COLLECTION_PERIOD_DAYS", span.Days);
                ++counter;
            }

            if (span.Hours > 0)
            {
				result += Localization.Translate("IDS_ITEM_DESC_COLLECTION_PERIOD_HOURS", span.Hours);
                ++counter;
            }

            // Minutes and seconds are added only while fewer than two units are present, but days
            // and hours are always added when non-zero. For example, 90.5 gives 1 hour and 30
            // minutes and drops the 30 seconds. 1441 gives 1 day and 1 minute because hours is
            // zero. 0 gives an empty string.
            if (counter < 2 && span.Minutes > 0)
            {
				result += Localization.Translate("IDS_ITEM_DESC_COLLECTION_PERIOD_MINUTES", span.Minutes);
                ++counter;
            }

            if (counter < 2 && span.Seconds > 0)
            {
				result += Localization.Translate("IDS_ITEM_DESC_COLLECTION_PERIOD_SECONDS", span.Seconds);
                ++counter;
            }

            // Trim removes whitespace left at the start or end of the joined pieces.
            result = result.Trim();

            return result;
        }

        public static string GetValueDescriptionFromRange(float value, float[] rangeBorders, string[] rangeDescriptions)
        {
            Debug.Assert(rangeBorders != null && rangeDescriptions != null, "Invalid arguments", "borders: {0} descriptions:{1}", rangeBorders, rangeDescriptions);
            // There must be exactly one more description than borders, because the last
            // description covers values above every border.
            Debug.Assert(rangeDescriptions.Length == (rangeBorders.Length + 1), "Invalid descriptions count. Should be borders.Length + 1", "bounds: {0} descriptions:{1}", rangeBorders, rangeDescriptions);

            // Borders are checked in array order, and the first one the value does not exceed
            // wins. For example, with borders {10, 20} and descriptions {low, mid, high}, 5 and 10
            // give low, 15 gives mid and 25 gives high.
            for (var i = 0; i < rangeBorders.Length; ++i)
            {
                if (value <= rangeBorders[i])
                {
                    return rangeDescriptions[i];
                }
            }

            return rangeDescriptions[rangeDescriptions.Length - 1];
        }

        public static AdditionalLockReason[] GetAdditionalLocksForPropertyItem(BaseInventoryItem item)
        {
            // Only transport, support and cloth items are expected here.
            Debug.Assert(item is Transport || item is Support || item is Catalog.Cloth, "Unhandled item type", "item:{0}", item);

            // Owning any item of the same type yields a single already-owned lock with short and
            // long texts. Otherwise the result is null, which FillActionSheetWithAdditionalLocks
            // treats as no locks.
            if (GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.HaveItemOfType(item))
            {
                return new AdditionalLockReason[]
                    {
                        new AdditionalLockReason(Localization.Translate("IDS_UNLOCK_CONDITION_ALREADY_OWNED_SHORT"),
                                                 Localization.Translate("IDS_UNLOCK_CONDITION_ALREADY_OWNED_LONG"))
                    };
            }

            return null;
        }

        public static void FillActionSheetWithDetailsAndShow(iGUISmartPrefab_ActionSheet sheet, ItemParameterGUI[] details, UnityEngine.Rect buttonRect)
        {
            // With nothing to show, the sheet is dismissed instead of being opened empty.
            if (details == null || details.Length == 0)
            {
                sheet.Dismiss();
                return;
            }

            // Clearing existing elements first lets a reused sheet show only these details.
            // AutoSize runs after the labels are added so it measures them, and then the sheet is
            // placed against the button rect.
            sheet.SetElementsCount(0);

            foreach(var detailStr in details)
            {
                sheet.AddLabel(detailStr.Text);
            }

            sheet.AutoSize();
            sheet.SetPosition(buttonRect);
        }

        public static ItemParameterGUI[] GetFishDetailsForBaitsOrLures(FishSpeciesProbabilityWeights weights)
        {
            var detailsList = new List<ItemParameterGUI>();
            // Monster species are excluded. A multiplier of 5 or more counts as best for, 3 up to
            // just below 5 counts as used for, and anything below 3 is not listed. For example,
            // 5.0 is best, 4.9 is used and 2.9 is left out.
            var bestFor = weights.Multipliers.Where(x => !x.Key.XmlModel.IsMonster && x.Value >= 5.0f);
            var usedFor = weights.Multipliers.Where(x => !x.Key.XmlModel.IsMonster && x.Value >= 3.0f && x.Value < 5.0f);
            
            // Each group gets its header only when it has at least one fish, followed by one
            // translated name per fish.
            if (bestFor.Count() > 0)
            {
                detailsList.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DETAILS_BAITS_LURES_BEST_FOR")));
                foreach(var fishSpecies in bestFor)
                {
                    var fish = fishSpecies.Key;
                    detailsList.Add(new ItemParameterGUI(Localization.Translate(fish.XmlModel.Name)));
                }
            }
            
			if (usedFor.Count() > 0)
			{
                detailsList.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DETAILS_BAITS_LURES_USED_FOR")));
                foreach(var fishSpecies in usedFor)
                {
                    var fish = fishSpecies.Key;
                    detailsList.Add(new ItemParameterGUI(Localization.Translate(fish.XmlModel.Name)));
                }
			}

            return detailsList.ToArray();
        }
	}
}
