/*
 * Represents one caught fish of a species with its rolled weight, strength and hard roe flag, and
 * derives experience, price, and the trophy, unique and monster flags from the species catalog
 * data and helper formulas.
 */
using UnityEngine;
using System;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Common;

namespace Minigame {
	public class FishInstance : Catchable {
		private FishSpecies m_specie;
		private Single m_strenght;
		private Single m_weight;
		private Boolean m_hasHardRoe;

		public FishInstance(FishSpecies specie, Single weight, Single strenght, Boolean hasHardRoe) {
			m_specie = specie;
			m_weight = weight;
			m_strenght = strenght;
			m_hasHardRoe = hasHardRoe;
		}

		public override Asset CatchableAsset {
			get { return m_specie.XmlModel.Image; }
		}

		public override Single Weight {
			get { return m_weight; }
		}

		public override Single Strenght {
			get { return m_strenght; }
		}

		public override Single Aggressiveness {
			get { return m_specie.XmlModel.Aggressiveness; }
		}

		public FishSpecies SpecieOfFish {
			get { return m_specie; }
		}
		
		public Boolean HasHardRoe {
			get{ return m_hasHardRoe;}
		}

		public override Int32 Experience {
			// Scales species experience by weight relative to the species mean and rounds up, e.g.
			// 10 experience at 3 lbs with a mean of 2 lbs gives 15.
			get { return (Int32)Mathf.Ceil(m_specie.XmlModel.Experience * m_weight / MeanWeight); }
		}

		public Int32 ExpBonus {
			get { return (Int32)Mathf.Ceil(Experience * CatchableGenerationConstants.FishExpBonusOnRelease); }
		}

		public Int32 Price {
			get { 
				// Unique species sell at their fixed catalog price; others use the weight and roe
				// based price, rounded down.
				if (m_specie.IsUnique) {
					return Mathf.RoundToInt(m_specie.XmlModel.SellingPrice);
				} else {
					return Mathf.FloorToInt(MiscLogicHelper.GetFishSellPrice(m_specie, m_weight, m_hasHardRoe));
				}
			}
		}

		public Boolean IsShinerPrice {
			get {
				if (m_specie.IsUnique) {
					return true;
				} else {
					return false;
				}
			}
		}
		
		private Single MeanWeight {
			get { return MiscLogicHelper.GetSpecieMeanWeight(m_specie); }
		}

		public Boolean IsTrothy {
			get {
				// A fish counts as a trophy when it is heavier than TrothyFishMult times the scale
				// times the shape of the species weight distribution.
				return (m_weight > CatchableGenerationConstants.TrothyFishMult * m_specie.XmlModel.WeightDistribution.Scale * m_specie.XmlModel.WeightDistribution.Shape);
			}
		}
		
		public Boolean IsUnique {
			get { return (m_specie.XmlModel.IsUnique); }
		}
		
		public Boolean IsMonster {
			get { return (m_specie.XmlModel.IsMonster); }
		}
	}
}
