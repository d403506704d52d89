/*
 * Wraps a records building's ability. The constructor builds every prize with its Reward at once
 * and sorts the prizes by MaxResult, so construction needs the shared inventory and species
 * managers that Reward uses.
 */
using System;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>
	/// Ability of a records building: holds record competitions judged by Term, with prizes
	/// sorted by MaxResult (ascending).
	/// </summary>
	public class RecordsUnlock {
		public enum RecordTerm {
			HeaviestFish,
			TotalWeight,
		}

		public class RecordPrize {
			public RecordPrize(XMLModel.BuildingRecordsUnlockPrize xmlModel) {
				XmlModel = xmlModel;
				Reward = new Reward(xmlModel.Reward);
			}

			public XMLModel.BuildingRecordsUnlockPrize XmlModel { get; private set; }

			public Reward Reward { get; private set; }

			public override string ToString() {
				return "RecordPrize: " + XmlModel.MaxResult + "/" + Reward;
			}
		}

		public RecordsUnlock(XMLModel.BuildingRecordsUnlock xmlModel) {
			XmlModel = xmlModel;
			Prizes = Array.ConvertAll(xmlModel.Prize ?? new XMLModel.BuildingRecordsUnlockPrize[0], item => new RecordPrize(item))
				.OrderBy(item => item.XmlModel.MaxResult).ToArray();
		}

		public XMLModel.BuildingRecordsUnlock XmlModel { get; private set; }

		public RecordTerm Term { get { return XmlModel.Term; } }

		public RecordPrize[] Prizes { get; private set; }

		public override string ToString() {
			return "RecordsUnlock: " + Term + ", " + Prizes.Length + " prizes";
		}
	}
}
