/*
 * Builds the controller that watches one quest trigger, choosing the class by the exact runtime
 * type of the trigger description and handing it the ready callback. Controllers given the user
 * profile check it in their constructor, so among the shown ones a condition already met calls
 * triggerReady before this method returns. Event-only controllers, such as the map-opened, loot
 * and trophy ones, wait for their game event instead. Every returned controller subscribes to a
 * game event, and callers release it with Reset.
 */
using System;
using ZennoNix.Catalog;
using IxleNor;

namespace ZennoNix.Quests
{
	/// <summary>
	/// Quest trigger controller factory.
	/// </summary>
	public class QuestTriggerControllerFactory
	{
		/// <summary>
		/// Creates the quest trigger controller.
		/// </summary>
		/// <returns>
		/// The quest trigger controller.
		/// </returns>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='triggerDescription'>
		/// Trigger description.
		/// </param>
		/// <param name='userProfile'>
		/// User profile.
		/// </param>
		public static IQuestTriggerController CreateQuestTriggerController(Action<IQuestTriggerController> triggerReady, object triggerDescription, ZennoNix.UserProfile.UPProfile userProfile)
		{
			IQuestTriggerController result = null;
			// The comparison is exact, so a subclass of a listed description type matches no
			// branch and reaches the final else; a null description throws at GetType.
			if (triggerDescription.GetType() == typeof(CompletedQuestQT))
			{
				// Fires at once if every listed quest id is already in the profile's completed
				// quests, for example two required quests both finished.
				result = new QuestCompletedQuestTriggerController(triggerReady, (CompletedQuestQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(LevelQT))
			{
				result = new LevelQuestTriggerController(triggerReady, (LevelQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(InventoryQT))
			{
				result = new InventoryQuestTriggerController(triggerReady, (InventoryQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(NeighboursCountQT))
			{
				result = new NeighboursCountQuestTriggerController(triggerReady, (NeighboursCountQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(ClientTypeAppearQT))
			{
				result = new ClientTypeAppearQuestTriggerController(triggerReady, (ClientTypeAppearQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(SomethingBrokenQT))
			{
				result = new SomethingBrokenQuestTriggerController(triggerReady, (SomethingBrokenQT)triggerDescription, userProfile);
			}
			else if (triggerDescription.GetType() == typeof(CountryMapOpenedQT))
			{
				// Takes no profile: it fires on each map-opened event and then clears its state,
				// so a later opening fires again.
				result = new CountryMapOpenedQuestTriggerController(triggerReady, (CountryMapOpenedQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(SiteViewOpenedQT))
			{
				result = new SiteViewOpenedQuestTriggerController(triggerReady, (SiteViewOpenedQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(WorldMapOpenedQT))
			{
				result = new WorldMapOpenedQuestTriggerController(triggerReady, (WorldMapOpenedQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(LootCaughtQT))
			{
				result = new LootCaughtQuestTriggerController(triggerReady, (LootCaughtQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(MonsterCaughtQT))
			{
				result = new MonsterCaughtQuestTriggerController(triggerReady, (MonsterCaughtQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(TrophyCaughtQT))
			{
				result = new TrophyCaughtQuestTriggerController(triggerReady, (TrophyCaughtQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(NeighborVisitedQT))
			{
				result = new NeighborVisitedQuestTriggerController(triggerReady, (NeighborVisitedQT)triggerDescription);
			}
			else if (triggerDescription.GetType() == typeof(FirstSponsorAppearsQT))
			{
				result = new FirstSponsorAppearsQuestTriggerController(triggerReady, (FirstSponsorAppearsQT)triggerDescription, userProfile);
			}
			else
			{
				// For an unmatched type, result stays null.
				Debug.Assert(false, "Unexpected Quest Trigger Type " + triggerDescription.GetType());
			}
			
			// Callers get null for unrecognised description types and must handle it.
			return result;
		}
	}
}
