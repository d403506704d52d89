using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	/// <summary>
	/// A condition of a quest as the catalog describes it.
	/// </summary>
	public interface IQuestCondition
	{
		/// <summary>
		/// The shiners price to skip the condition, or null when it cannot be skipped.
		/// </summary>
		int? GetCompleteForMoney();

		string GetDescription();

		Asset GetPicture();

		string GetID();
	}
}
