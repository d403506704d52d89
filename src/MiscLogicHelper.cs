using System;
using Minigame;
using UnityEngine;
using ZennoNix;
using ZennoNix.Catalog;

/// <summary>
/// Fish prices and mean weights from the species' weight distribution, and the victory-condition
/// texts of tournaments and record competitions.
/// </summary>
public static class MiscLogicHelper
{
	public const float HardRoePriceMult = 1.5f;

	/// <summary>The catalog price is for a fish of mean weight; the price scales with weight, x1.5 with hard roe.</summary>
	public static float GetFishSellPrice(FishSpecies specie, float weight, bool hasHardRoe)
	{
		float mean = GetSpecieMeanWeight(specie);
		float price = specie.XmlModel.SellingPrice * (mean > 0f ? weight / mean : 1f);
		return hasHardRoe ? price * HardRoePriceMult : price;
	}

	/// <summary>Mean of Weibull(scale, shape): scale * Gamma(1 + 1/shape).</summary>
	public static float GetSpecieMeanWeight(FishSpecies specie)
	{
		var distribution = specie.XmlModel.WeightDistribution;
		float shape = Mathf.Max(distribution.Shape, 0.01f);
		return distribution.Scale * (float)Gamma(1.0 + 1.0 / shape);
	}

	// Lanczos approximation, for x > 0.
	private static double Gamma(double x)
	{
		if (x < 0.5) {
			return Math.PI / (Math.Sin(Math.PI * x) * Gamma(1.0 - x));
		}
		double[] g = { 0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
			-176.61503916999185, 12.507343278686905, -0.13857109526572012, 9.9843695780195716e-6, 1.5056327351493116e-7 };
		x -= 1.0;
		double a = g[0];
		double t = x + 7.5;
		for (int i = 1; i < 9; i++) {
			a += g[i] / (x + i);
		}
		return Math.Sqrt(2 * Math.PI) * Math.Pow(t, x + 0.5) * Math.Exp(-t) * a;
	}

	public static string GetTournamentVictoryConditionText(Tournament tournament)
	{
		object term = tournament.VictoryTerm;
		if (term is HighestFishSpeciesWeight) {
			return Localization.Translate("IDS_VICTORY_HIGHEST_SPECIES_WEIGHT", Localization.TryTranslate(((HighestFishSpeciesWeight)term).FishSpecies.XmlModel.Name));
		} else if (term is TotalFishSpeciesesWeight) {
			return Localization.Translate("IDS_VICTORY_TOTAL_SPECIES_WEIGHT", Localization.TryTranslate(((TotalFishSpeciesesWeight)term).FishSpecies.XmlModel.Name));
		} else if (term is HighestFishWeight) {
			return Localization.Translate("IDS_VICTORY_HIGHEST_WEIGHT");
		} else if (term is SpeciesNumber) {
			return Localization.Translate("IDS_VICTORY_SPECIES_NUMBER");
		}
		return Localization.Translate("IDS_VICTORY_TOTAL_WEIGHT");
	}

	public static string GetRecordCompetitionVictoryConditionText(RecordsUnlock.RecordTerm term)
	{
		return Localization.Translate(term == RecordsUnlock.RecordTerm.HeaviestFish ? "IDS_VICTORY_HIGHEST_WEIGHT" : "IDS_VICTORY_TOTAL_WEIGHT");
	}
}
