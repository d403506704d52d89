using System.Collections.Generic;
using Minigame;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

/// <summary>
/// Whether a cast hooks loot: the location's loot collections are weighed against a fixed no-loot
/// weight, and a loot of the chosen collection is picked evenly.
/// </summary>
public static class LootGenerationLogic
{
	public const int LootExperience = 10;

	/// <summary>Null means no loot this cast. Loot seen in the fish finder is always caught.</summary>
	public static Catchable GenerateLootToCatch(FishingLocationWrapper location, UPFishFinder fishFinder, bool isLootInFishFinder)
	{
		Dictionary<LootsCollection, float> collections = location.LootCollectionProbabilityWeights;
		if (collections == null || collections.Count == 0) {
			return null;
		}
		bool forced = fishFinder != null && isLootInFishFinder;
		var weights = new Dictionary<object, float>();
		foreach (var pair in collections) {
			weights[pair.Key] = pair.Value;
		}
		if (!forced) {
			weights[string.Empty] = CatchableGenerationConstants.NoLootWeight;
		}
		LootsCollection collection = SelectFromDictionary<object>.SelectRandomKey(weights) as LootsCollection;
		if (collection == null || collection.Loots == null || collection.Loots.Length == 0) {
			return null;
		}
		var loot = collection.Loots[UnityEngine.Random.Range(0, collection.Loots.Length)];
		return new LootInstance(loot, UnityEngine.Random.Range(0.5f, 2f), 0.1f, CatchableGenerationConstants.LootStrenght, LootExperience);
	}
}
