/*
 * Reports this quest trigger as ready on every WorldMapOpened event from the shared game events
 * manager. Init subscribes the handler and Reset removes it.
 */
using System;

namespace ZennoNix.Catalog
{
	public class WorldMapOpenedQuestTriggerController : BaseQuestTriggerController<WorldMapOpenedQT>
	{

		public WorldMapOpenedQuestTriggerController(Action<ZennoNix.Quests.IQuestTriggerController> triggerReady, WorldMapOpenedQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{

		}

		public override void Reset()
		{
			GameEventsManager.SharedInstance.WorldMapOpened -= new Action(WorldMapOpened);
		}

		~WorldMapOpenedQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.WorldMapOpened += new Action(WorldMapOpened);
		}

		private void WorldMapOpened()
		{
			// The state is set only around the TriggerReady call and reset to false, so each map
			// opening triggers again.
			m_state = true;
			TriggerReady();
			m_state = false;
		}
	}
}
