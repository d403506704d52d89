/*
 * Listens to the shared game events manager for caught fish and marks this quest trigger satisfied
 * when a monster species is landed. Init subscribes the handler, Reset detaches it, and the
 * finalizer also calls Reset.
 */
using System;

namespace ZennoNix.Catalog
{
	public class MonsterCaughtQuestTriggerController : BaseQuestTriggerController<MonsterCaughtQT>
	{

		public MonsterCaughtQuestTriggerController(Action<ZennoNix.Quests.IQuestTriggerController> triggerReady, MonsterCaughtQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{

		}

		public override void Reset()
		{
			// A new delegate over the same method and instance compares equal, so this removes the
			// handler that Init added.
			GameEventsManager.SharedInstance.FishWasCaught -= new IxleNor.Action<FishSpecies, bool, bool, float, FishingLocation, Lure, Baits, FishFood[], ReelAndLine, Rod>(FishWasCaught);
		}

		~MonsterCaughtQuestTriggerController()
		{
			Reset();
		}

		protected override void Init()
		{
			GameEventsManager.SharedInstance.FishWasCaught += new IxleNor.Action<FishSpecies, bool, bool, float, FishingLocation, Lure, Baits, FishFood[], ReelAndLine, Rod>(FishWasCaught);
		}

		private void FishWasCaught(FishSpecies fishSpecies, bool isFishTrophy, bool withRoe, float fishWeight, FishingLocation location, Lure lure, Baits baits, FishFood[] fishFoods, ReelAndLine reelAndLine, Rod rod)
		{
			// Once the condition already holds, further catches are ignored.
			if (IsConditionTrue())
			{
				return;
			}

			// Only the species' IsMonster flag matters; the other catch details are not used.
			if (fishSpecies.XmlModel.IsMonster)
			{
				m_state = true;
			}

			// The condition is checked again after the update, so readiness is reported on the
			// catch that satisfies it.
			if (IsConditionTrue())
				TriggerReady();
		}
	}
}
