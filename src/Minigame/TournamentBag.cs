/*
 * Collects one competitor's caught fish in catch order; Fishes returns the live list itself.
 */
using System.Collections.Generic;

namespace Minigame
{
	public class TournamentBag
	{
		private List<FishInstance> m_coughtFishes = new List<FishInstance>();

		public TournamentBag ()
		{
		}

		public void AddFish(FishInstance fish)
		{
			m_coughtFishes.Add(fish);
		}

		public List<FishInstance> Fishes {
			get {
				return m_coughtFishes;
			}
		}
	}
}
