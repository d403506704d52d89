/*
 * Evaluates a catalog unlock condition against a player profile. It turns each recognised
 * condition into a term checked in that term's constructor and combines their outcomes into one
 * Result.
 */
using System.Collections.Generic;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using IxleNor;

namespace ZennoNix
{
    class UnlockConditionChecker
    {
        static public UnlockConditionCheckingResult[] CheckUnlockCondition(UnlockConditionVariants variants, UPProfile profile)
        {
            // Only the first condition variant is evaluated and wrapped in a one-element array, so
            // there must be at least one variant, and later variants are never checked.
            return new[] { new UnlockConditionCheckingResult(variants.ConditionVariants[0], profile) };
        }
    }
    
    public class UnlockConditionCheckingResult
    {
        public UnlockConditionCheckingResult(UnlockCondition unlockCondition, UPProfile profile)
        {
            // Terms keep the order of unlockCondition.Conditions.
            Terms = new List<IUCTerm>();
            // Result starts true and is ANDed with each term, so every term must pass; a condition
            // with no terms, or with only BuyForMoney entries, counts as met.
            Result = true;
            foreach (var condition in unlockCondition.Conditions)
            {
                if (condition is Level)
                {
                    var term = new UCTermLevel(((Level)condition).Value, profile);
                    Result &= term.Result;
                    Terms.Add(term);
                }
                else if (condition is NeighboursNumber)
                {
                    var term = new UCTermNeighboursNumber(((NeighboursNumber)condition).Value, profile);
                    Result &= term.Result;
                    Terms.Add(term);
                }
                else if (condition is SponsortsCondition)
                {
                    var term = new UCTermSponsors(((SponsortsCondition)condition).Sponsors, profile);
                    Result &= term.Result;
                    Terms.Add(term);
                }
                else if (condition is ItemsCondition)
                {
                    var term = new UCTermItems(((ItemsCondition)condition).Items, profile);
                    Result &= term.Result;
                    Terms.Add(term);
                }
                else if (condition is QuestCondition)
                {
                    var term = new UCTermQuests(((QuestCondition)condition).Quests, profile);
                    Result &= term.Result;
                    Terms.Add(term);
                }
                else if (!(condition is BuyForMoney))
                {
                    Debug.Assert(false, "Unexpected UnlockCondition term type: " + condition.GetType());
                }
            }
        }

        public bool Result { get; private set; }

        public List<IUCTerm> Terms { get; private set; }
    }
}
