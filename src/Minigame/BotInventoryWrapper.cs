/*
 * Provides a minimal inventory for bot catch generation: no reel or fish finder, a rod only when a
 * length is given, and a bait whose species probability multipliers are the weights passed in.
 */
using System;
using System.Collections.Generic;
using Minigame;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;
using UnityEngine;

namespace Minigame {
	public class BotBaitWrapper : BaitWrapper {
		private Dictionary<FishSpecies, Single> m_weights;
		
		public BotBaitWrapper(Dictionary<FishSpecies, Single> weights) {
			m_weights = weights;
		}

		public override Dictionary<FishSpecies, float> FishSpeciesProbabilityWeightsMult {
			get { return m_weights; }
		}
	}

	public class BotInventoryWrapper : InventoryWrapper {
		private UPRod m_rod;
		private BaitWrapper m_bait;
		
		public BotInventoryWrapper(Dictionary<FishSpecies, Single> weights, Single rodLength) : base(null) {
			// A length of exactly 0 leaves the rod null, so Rod returns null for bots outside
			// total-weight tournaments.
			if (rodLength.Equals(0.0f)) {
			} else {
				m_rod = new UPRodBot(rodLength);
			}
			m_bait = new BotBaitWrapper(weights);
		}
		
		public override UPRod Rod {
			get { return m_rod; }
		}
		
		public override UPReelAndLine ReelAndLine {
			get { return null; }
		}
		
		public override BaitWrapper Bait {
			get { return m_bait; }
		}
		
		public override UPFishFinder FishFinder {
			get { return null; }
		}
	}
}
