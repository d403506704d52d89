/*
 * Represents a catch of a loot item, with weight, strength, aggressiveness and experience fixed
 * when it is created and the display image taken from the loot's catalog entry.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Common;

namespace Minigame {
	public class LootInstance : Catchable {
		private Loot m_loot;
		private Single m_strenght;
		private Single m_weight;
		private Single m_aggressiveness;
		private Int32 m_experience;

		public LootInstance(Loot loot, Single weight, Single aggressiveness, Single strenght, Int32 experience) {
			m_loot = loot;
			m_weight = weight;
			m_strenght = strenght;
			m_aggressiveness = aggressiveness;
			m_experience = experience;
		}

		public override Asset CatchableAsset {
			get { return m_loot.XmlModel.Image; }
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
			get { return m_experience; }
		}

		public Loot LootItem {
			get { return m_loot; }
		}
	}
}
