/*
 * Scores a player's fish for a global tournament: AddFish records species and weight, and Points
 * sums the heaviest matching fish, optionally limited to one species and to a maximum count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Catalog;

public class GlobalTornamentBag {
	
	private List<Fish> m_fishes = new List<Fish>();
	private Int32 m_fishesCount;
	private FishSpecies m_fishSpecies;
	
	public GlobalTornamentBag(Int32 fishesCount, FishSpecies fishSpecies) {
		m_fishesCount = fishesCount;
		m_fishSpecies = fishSpecies;
	}

	public void AddFish(FishSpecies fishSpecies, Single weight) {
		m_fishes.Add(new Fish(fishSpecies, weight));
	}
	
	public Single Points {
		get {
			Single rv = 0;
			Int32 counted = 0;
			List<Fish> all = new List<Fish>(m_fishes.OrderBy(x=>x.weight).Reverse());
			all.ForEach(
				x =>{
				if (m_fishSpecies==null || m_fishSpecies.XmlModel.id==x.fishSpecies.XmlModel.id){
						// A count of zero or less means no limit; with a count of 2 and weights 5,
						// 3 and 1 the result is 8.
						if (m_fishesCount <= 0 || counted < m_fishesCount) {
							rv += x.weight;
							counted++;
						}
					}}
				);
			return rv;
		}
	}
	
	private class Fish {
		public FishSpecies fishSpecies;
		public Single weight;
		
		public Fish(FishSpecies fishSpecies, Single w){
			this.fishSpecies =fishSpecies;
			weight = w;
		}
	}
}
