/*
 * Chooses what a cast brings up: loot is tried first, and a fish is generated only when no loot
 * comes out. The constants class gathers the numeric values grouped under catch generation in one
 * place.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using IxleNor;

namespace Minigame
{
    /// <summary>
    /// Only public constants with no behaviour; changing a value changes it for every caller that
    /// reads it.
    /// </summary>
    public class CatchableGenerationConstants
    {
        public const float NoLootWeight = 1000;
        public const float LootStrenght = 1;
        public const float FishStrenghtMaxCoef = 1f;
        public const float FishStrenghtMinCoef = 0.5f;
        public const float DefaultBaitWeightCoef = 0.01f;
        public const float DefaultChumWeightCoef = 1;
        public const float CrapWeight = 50;
        public const float RodCoefWeightSFactor = 5;
        public const float StrongFishMult = 1.5f;
        public const float MinRodLength = 4.0f;
        public const float MaxRodLength = 14.0f;
        public const float FishExpBonusOnRelease = 0.2f;
        public const float TrothyFishMult = 1.8f;
        public const int FishFinderChangePeriod = 3;
        public const int DoNotGenerateHardRoeUntil = 7;
        public const int DoNotGenerateCrapUntil = 1;
    }
    
    public class CatchableGenerationLogic
    {
        public static Catchable GenerateCatchableToCatch(FishingLocationWrapper location, InventoryWrapper inventory, FishFood[] workingChums,
            int playerLevel, FishSpecies specVisibleInFinder, bool isLootInFishFinder,
            bool extraStrong)
        {
            // A null result means no loot this time; only then is the fish generator called with
            // the fish finder, the visible species, the bait, the working chums, the rod, the
            // player level and the extra-strong flag.
            Catchable catchable = LootGenerationLogic.GenerateLootToCatch(location, inventory.FishFinder, isLootInFishFinder);
            if (catchable == null) {
                catchable = FishGenerationLogic.GenerateFishToCatch(location, inventory.FishFinder, specVisibleInFinder, inventory.Bait,
                    workingChums, inventory.Rod, playerLevel, extraStrong);
            }
            
            return catchable;
        }
    }
    
}
