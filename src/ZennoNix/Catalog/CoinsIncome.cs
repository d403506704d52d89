/*
 * Copies a building's XML coin income: the amount and its collection period, both floats.
 */
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	public class CoinsIncome
	{
		public CoinsIncome(BuildingCoinsIncome xmlModel)
		{
			IncomeAmount = xmlModel.IncomeAmount;
			CollectionPeriod = xmlModel.CollectionPeriod;
		}
		
		public float IncomeAmount { get; private set; }
		public float CollectionPeriod { get; private set; }
		
		public override string ToString()
		{
			return "CoinsIncome: " + IncomeAmount + "/" + CollectionPeriod;
		}
	}
}
