namespace ZennoNix.Quests
{
	/// <summary>
	/// A condition controller whose progress is a count.
	/// </summary>
	public interface ICountableQuestConditionController : IQuestConditionController
	{
		int GetCount();
	}
}
