namespace ZennoNix.Catalog
{
	/// <summary>
	/// A quest condition that is met when a counted amount reaches GetCount().
	/// </summary>
	public interface ICountableQuestCondition : IQuestCondition
	{
		int GetCount();
	}
}
