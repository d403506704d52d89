/*
 * Sets this quest trigger when the user profile holds any broken item. It checks the profile given
 * at construction and each later UserProfileWasUpdated event.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.Catalog
{
	public class SomethingBrokenQuestTriggerController : BaseQuestTriggerController<SomethingBrokenQT>
	{

		public SomethingBrokenQuestTriggerController(Action<ZennoNix.Quests.IQuestTriggerController> triggerReady, SomethingBrokenQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// The starting profile is checked at once, so an item broken before any update event
			// can already satisfy the trigger.
			UserProfileWasUpdated(userProfile);
		}

		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= new Action<UPProfile>(UserProfileWasUpdated);
		}

		~SomethingBrokenQuestTriggerController()
		{
			Reset();
		}

		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += new Action<UPProfile>(UserProfileWasUpdated);
		}

		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
				return;

			// Only items implementing IUPBrokenableItem are tested, and the state is never cleared
			// here.
			if (Array.Exists(userProfile.Items.Objects, item => item is IUPBrokenableItem && ((IUPBrokenableItem)item).Broken))
				m_state = true;

			if (IsConditionTrue())
				TriggerReady();

		}
	}
}
