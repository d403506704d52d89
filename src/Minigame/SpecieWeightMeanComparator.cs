/*
 * Orders fish species ascending by the product of their weight distribution's shape and scale;
 * equal products compare as equal.
 */
using System.Collections.Generic;

using ZennoNix.Catalog;

namespace Minigame
{
	public class SpecieWeightMeanComparator: IComparer<FishSpecies>
	{
		// allow to order species by weight mean value
		int IComparer<FishSpecies>.Compare(FishSpecies x, FishSpecies y) {
			return (x.XmlModel.WeightDistribution.Shape * x.XmlModel.WeightDistribution.Scale).CompareTo(y.XmlModel.WeightDistribution.Shape * y.XmlModel.WeightDistribution.Scale);
		}
	}
}
