namespace ZennoNix.Quests
{
	/// <summary>
	/// Watches one condition of a current quest and keeps its progress in the profile.
	/// </summary>
	public interface IQuestConditionController
	{
		bool IsConditionTrue();

		void Reset();

		void SkipForMoney();
	}
}
