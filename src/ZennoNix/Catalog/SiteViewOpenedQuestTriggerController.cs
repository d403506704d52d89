/*
 * Reports this quest trigger as ready on every SiteViewOpened event from the shared game events
 * manager. Init subscribes and Reset unsubscribes.
 */
using System;

namespace ZennoNix.Catalog
{
	public class SiteViewOpenedQuestTriggerController : BaseQuestTriggerController<SiteViewOpenedQT>
	{

		public SiteViewOpenedQuestTriggerController(Action<ZennoNix.Quests.IQuestTriggerController> triggerReady, SiteViewOpenedQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{

		}

		public override void Reset()
		{
			GameEventsManager.SharedInstance.SiteViewOpened -= new Action(SiteViewOpened);
		}

		~SiteViewOpenedQuestTriggerController()
		{
			Reset();
		}

		protected override void Init()
		{
			GameEventsManager.SharedInstance.SiteViewOpened += new Action(SiteViewOpened);
		}

		private void SiteViewOpened()
		{
			// The state is true only for the duration of TriggerReady and is cleared afterwards,
			// so each opening fires again.
			m_state = true;
			TriggerReady();
			m_state = false;
		}
	}
}
