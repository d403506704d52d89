/*
 * Represents a non-fish catch with fixed values: weight 3, strength 1, aggressiveness 0.1, no
 * experience and no asset, so every instance behaves the same.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Common;

namespace Minigame {
	public class CrapInstance : Catchable {
		private Single m_weight = 3;
		private Single m_strenght = 1;
		private Single m_aggressiveness = 0.1F;

		public CrapInstance() {
		}

		public override Single Weight {
			get { return m_weight; }
		}

		public override Single Strenght {
			get { return m_strenght; }
		}

		public override Single Aggressiveness {
			get { return m_aggressiveness; }
		}

		public override Int32 Experience {
			get { return 0; }
		}

		public override ZennoNix.Catalog.XMLModel.Asset CatchableAsset {
			get { return null; }
		}
	}
}
