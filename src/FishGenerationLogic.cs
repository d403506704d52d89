using System.Collections.Generic;
using Minigame;
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

/// <summary>
/// What bites when no loot does: the location's species weights times the bait's multipliers (a
/// species the bait does not name gets the default bait coefficient) and each chum's multipliers,
/// a longer rod favouring heavier species, and junk weighed against the fish from level 2 on. A
/// species shown by the fish finder always bites. Weights follow the species' Weibull distribution.
/// </summary>
public static class FishGenerationLogic
{
	public static Catchable GenerateFishToCatch(FishingLocationWrapper location, UPFishFinder fishFinder, FishSpecies specVisibleInFinder,
		BaitWrapper bait, FishFood[] workingChums, UPRod rod, int playerLevel, bool extraStrong)
	{
		FishSpecies species = specVisibleInFinder;
		if (species == null || fishFinder == null) {
			Dictionary<FishSpecies, float> weights = SpeciesWeights(location, bait, workingChums, rod);
			var all = new Dictionary<object, float>();
			foreach (var pair in weights) {
				all[pair.Key] = pair.Value;
			}
			if (playerLevel > CatchableGenerationConstants.DoNotGenerateCrapUntil && specVisibleInFinder == null) {
				all[string.Empty] = CatchableGenerationConstants.CrapWeight;
			}
			object chosen = SelectFromDictionary<object>.SelectRandomKey(all);
			if (chosen is string) {
				return new CrapInstance();
			}
			species = chosen as FishSpecies;
			if (species == null) {
				return null;
			}
		}
		return CreateFish(species, location, playerLevel, extraStrong);
	}

	public static Dictionary<FishSpecies, float> SpeciesWeights(FishingLocationWrapper location, BaitWrapper bait, FishFood[] workingChums, UPRod rod)
	{
		var result = new Dictionary<FishSpecies, float>();
		Dictionary<FishSpecies, float> baitMult = bait != null ? bait.FishSpeciesProbabilityWeightsMult : null;
		float maxMean = 0f;
		foreach (FishSpecies species in location.SpecieProbabilityWeights.Keys) {
			maxMean = Mathf.Max(maxMean, MiscLogicHelper.GetSpecieMeanWeight(species));
		}
		// 0 for the shortest rod up to 1 for the longest.
		float rodCoef = rod == null ? 0f : Mathf.Clamp01((rod.Length - CatchableGenerationConstants.MinRodLength)
			/ (CatchableGenerationConstants.MaxRodLength - CatchableGenerationConstants.MinRodLength));
		foreach (var pair in location.SpecieProbabilityWeights) {
			FishSpecies species = pair.Key;
			float weight = pair.Value;
			if (baitMult != null) {
				weight *= FindMult(baitMult, species, CatchableGenerationConstants.DefaultBaitWeightCoef);
			}
			if (workingChums != null) {
				foreach (FishFood chum in workingChums) {
					weight *= FindMult(chum.FishSpecies.Multipliers, species, CatchableGenerationConstants.DefaultChumWeightCoef);
				}
			}
			if (maxMean > 0f) {
				weight *= 1f + rodCoef * CatchableGenerationConstants.RodCoefWeightSFactor * MiscLogicHelper.GetSpecieMeanWeight(species) / maxMean;
			}
			result[species] = weight;
		}
		return result;
	}

	private static float FindMult(Dictionary<FishSpecies, float> multipliers, FishSpecies species, float defaultMult)
	{
		if (multipliers != null) {
			foreach (var pair in multipliers) {
				if (pair.Key.XmlModel.id.Equals(species.XmlModel.id)) {
					return pair.Value;
				}
			}
		}
		return defaultMult;
	}

	/// <summary>
	/// Weight drawn from Weibull(scale, shape) within the species' bounds; strength is the weight times
	/// 0.5 to 1, x1.5 at a strong-fish location or when extra strong; hard roe one time in five from
	/// level 7.
	/// </summary>
	public static FishInstance CreateFish(FishSpecies species, FishingLocationWrapper location, int playerLevel, bool extraStrong)
	{
		var distribution = species.XmlModel.WeightDistribution;
		float u = UnityEngine.Random.Range(0f, 0.9999f);
		float weight = distribution.Scale * (float)System.Math.Pow(-System.Math.Log(1.0 - u), 1.0 / Mathf.Max(distribution.Shape, 0.01f));
		weight = Mathf.Clamp(weight, distribution.MinWeight, distribution.MaxWeight);
		float strength = weight * UnityEngine.Random.Range(CatchableGenerationConstants.FishStrenghtMinCoef, CatchableGenerationConstants.FishStrenghtMaxCoef);
		if (extraStrong || (location != null && location.IsStrongFish)) {
			strength *= CatchableGenerationConstants.StrongFishMult;
		}
		bool hardRoe = playerLevel >= CatchableGenerationConstants.DoNotGenerateHardRoeUntil && UnityEngine.Random.value < 0.2f;
		return new FishInstance(species, weight, strength, hardRoe);
	}
}
