namespace ZennoNix.Quests
{
	/// <summary>
	/// Watches one trigger of a not yet offered quest.
	/// </summary>
	public interface IQuestTriggerController
	{
		bool IsConditionTrue();

		void Reset();
	}
}
