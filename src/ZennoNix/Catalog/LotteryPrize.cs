using System.Collections.Generic;
using System.Linq;

namespace ZennoNix.Catalog {
	/// <summary>A possible prize of the daily lottery for one day of the cycle.</summary>
	public class LotteryPrize {
		public LotteryPrize(XMLModel.LotteryPrizesCatalogLotteryPrize xmlModel) {
			XmlModel = xmlModel;
		}

		public XMLModel.LotteryPrizesCatalogLotteryPrize XmlModel { get; private set; }

		public Reward Reward { get; private set; }

		public void SetCrossReferences() {
			Reward = new Reward(XmlModel.Reward);
		}
	}

	public class LotteryPrizesManager {
		private readonly List<LotteryPrize> m_prizes;

		public LotteryPrizesManager(XMLModel.Catalog catalog) {
			XMLModel.LotteryPrizesCatalog xml = catalog.LotteryPrizesCatalog ?? new XMLModel.LotteryPrizesCatalog();
			m_prizes = (xml.LotteryPrize ?? new XMLModel.LotteryPrizesCatalogLotteryPrize[0]).Select(item => new LotteryPrize(item)).ToList();
			LotteryDaysCount = xml.LotteryDaysCount;
		}

		/// <summary>Days in the prize cycle; day LotteryDaysCount+1 starts it again.</summary>
		public int LotteryDaysCount { get; private set; }

		public void SetCrossReferences() {
			m_prizes.ForEach(item => item.SetCrossReferences());
		}

		/// <summary>The prizes for a streak of daysInRow days, mapped onto the cycle (1..LotteryDaysCount).</summary>
		public List<LotteryPrize> GetLotteryPrizeForDaysInRow(int daysInRow) {
			int day = LotteryDaysCount > 0 ? daysInRow % LotteryDaysCount : daysInRow;
			if (day == 0 && LotteryDaysCount > 0) {
				day = LotteryDaysCount;
			}
			return m_prizes.Where(item => item.XmlModel.Day == day).ToList();
		}
	}
}
