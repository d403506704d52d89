using System;
using ZennoNix.UserProfile;
using ZennoNix;
using IxleNor;
using ZennoNix.Quests;

namespace ZennoNix.Catalog
{
	/// <summary>
	/// Base quest trigger controller.
	/// </summary>
	public abstract class BaseQuestTriggerController<TQuestTriggerDescription> : IQuestTriggerController
	{
		/// <summary>
		/// The trigger ready callback.
		/// </summary>
		private Action<IQuestTriggerController> m_triggerReady;
		
		/// <summary>
		/// The state.
		/// </summary>
		protected bool m_state;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ZennoNix.Catalog.BaseQuestTriggerController`1"/>
		/// class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		protected BaseQuestTriggerController(Action<IQuestTriggerController> triggerReady, TQuestTriggerDescription questTriggerDescription)
		{
			m_triggerReady = triggerReady;
			m_state = false;
			QuestTriggerDescription = questTriggerDescription;
			
			// Init runs from the base constructor, before the derived constructor body. Event
			// subscriptions therefore exist before the initial profile check in the derived
			// constructor.
			Init();
		}
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		protected abstract void Init();
		
		/// <summary>
		/// Gets the quest trigger description.
		/// </summary>
		/// <value>
		/// The quest trigger description.
		/// </value>
		protected TQuestTriggerDescription QuestTriggerDescription {get; private set;}
		
		/// <summary>
		/// Resets this instance.
		/// </summary>
		public abstract void Reset();
		
		/// <summary>
		/// Triggers the ready.
		/// </summary>
		protected void TriggerReady()
		{
			// Subclasses set m_state before calling this. The callback can run from inside a
			// constructor, on the first profile check.
			Debug.Assert(IsConditionTrue(), "Quest trigger can not be set as ready when conditon is false.");
			
			if (m_triggerReady != null)
			{
				m_triggerReady(this);
			}
		}
		
		/// <summary>
		/// Determines whether this instance is condition true.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is condition true; otherwise, <c>false</c>.
		/// </returns>
		public bool IsConditionTrue()
		{
			// Most subclasses never clear m_state, so once true it stays true and the trigger
			// reports ready only once.
			return m_state;
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="ZennoNix.Catalog.BaseQuestTriggerController`1"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="ZennoNix.Catalog.BaseQuestTriggerController`1"/>.
		/// </returns>
		public override string ToString ()
		{
			return GetType() + "/" + IsConditionTrue();
		}
	}
	
	/// <summary>
	/// Client type appear quest trigger controller.
	/// </summary>
	public class ClientTypeAppearQuestTriggerController : BaseQuestTriggerController<ClientTypeAppearQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.ClientTypeAppearQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public ClientTypeAppearQuestTriggerController(Action<IQuestTriggerController> triggerReady, ClientTypeAppearQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so a trigger that is already satisfied fires
			// during construction instead of waiting for the next profile update.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~ClientTypeAppearQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			// Once the trigger has fired, later profile updates are ignored.
			if (IsConditionTrue())
			{
				return;
			}
			
			// All listed client types must exist. An empty list makes the trigger true at once.
			m_state = true;
			foreach (var clientType in QuestTriggerDescription.ClientTypes)
			{
				if (!userProfile.Clients.IsObjectExists(clientType.XmlModel.id))
				{
					m_state = false;
					break;
				}
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Country map opened quest trigger controller.
	/// </summary>
	public class CountryMapOpenedQuestTriggerController : BaseQuestTriggerController<CountryMapOpenedQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.CountryMapOpenedQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public CountryMapOpenedQuestTriggerController(Action<IQuestTriggerController> triggerReady, CountryMapOpenedQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.CountryMapOpened -= CountryMapOpened;
		}
		
		~CountryMapOpenedQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.CountryMapOpened += CountryMapOpened;
		}
		
		private void CountryMapOpened()
		{
			// The state is true only for the duration of the callback, so the assertion in
			// TriggerReady passes and later checks read false again.
			m_state = true;
			
			TriggerReady();
	
			// Opening map is a one time event. So the flag is disabled for potential new subscribing.
			m_state = false;
		}
	}
	
	/// <summary>
	/// First sponsor appears quest trigger controller.
	/// </summary>
	public class FirstSponsorAppearsQuestTriggerController : BaseQuestTriggerController<FirstSponsorAppearsQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.FirstSponsorAppearsQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public FirstSponsorAppearsQuestTriggerController(Action<IQuestTriggerController> triggerReady, FirstSponsorAppearsQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so a sponsor that already exists fires the
			// trigger at construction.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~FirstSponsorAppearsQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Any sponsor at all satisfies the trigger.
			if (userProfile.Sponsors.Objects.Length > 0)
			{
				m_state = true;
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Inventory quest trigger controller.
	/// </summary>
	public class InventoryQuestTriggerController : BaseQuestTriggerController<InventoryQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.InventoryQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public InventoryQuestTriggerController(Action<IQuestTriggerController> triggerReady, InventoryQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so items already owned fire the trigger at
			// construction.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~InventoryQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			m_state = true;
			// Every listed item type must be owned. An empty list makes the trigger true at once.
			foreach (var baseInventoryItem in QuestTriggerDescription.InventoryItems)
			{
				if (!Array.Exists(userProfile.Items.Objects, item => item.BaseItemType.ID.Equals(baseInventoryItem.ID)))
				{
					m_state = false;
					break;
				}
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}

	/// <summary>
	/// Level quest trigger controller.
	/// </summary>
	public class LevelQuestTriggerController : BaseQuestTriggerController<LevelQT>
	{	
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.LevelQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public LevelQuestTriggerController(Action<IQuestTriggerController> triggerReady, LevelQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so a level already reached fires the trigger
			// at construction.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~LevelQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Inclusive: a profile at exactly the required level satisfies it. For example, level
			// 5 meets a trigger of 5.
			if (userProfile.Level >= QuestTriggerDescription.Level)
			{
				m_state = true;
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Loot caught quest trigger controller.
	/// </summary>
	public class LootCaughtQuestTriggerController : BaseQuestTriggerController<LootCaughtQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.LootCaughtQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public LootCaughtQuestTriggerController(Action<IQuestTriggerController> triggerReady, LootCaughtQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.LootWasCaught -= LootWasCaught;
		}
		
		~LootCaughtQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.LootWasCaught += LootWasCaught;
		}
		
		private void LootWasCaught(FishingLocation fishingLocation)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Any loot in any location fires the trigger. The description is not consulted. There
			// is no profile check, so only a catch after subscription counts.
			m_state = true;
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Trophy caught quest trigger controller.
	/// </summary>
	public class TrophyCaughtQuestTriggerController : BaseQuestTriggerController<TrophyCaughtQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.TrophyCaughtQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public TrophyCaughtQuestTriggerController(Action<IQuestTriggerController> triggerReady, TrophyCaughtQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.FishWasCaught -= FishWasCaught;
		}
		
		~TrophyCaughtQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.FishWasCaught += FishWasCaught;
		}
		
		private void FishWasCaught(FishSpecies fishSpecies, bool isFishTrophy, bool withRoe, float fishWeight, FishingLocation location, Lure lure, Baits baits, FishFood[] fishFoods, ReelAndLine reelAndLine, Rod rod)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Only trophy fish count. Other catches leave the state false and wait for the next
			// event.
			if (isFishTrophy)
			{
				m_state = true;
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Neighbor visited quest trigger controller.
	/// </summary>
	public class NeighborVisitedQuestTriggerController : BaseQuestTriggerController<NeighborVisitedQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.NeighborVisitedQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public NeighborVisitedQuestTriggerController(Action<IQuestTriggerController> triggerReady, NeighborVisitedQT questTriggerDescription) : base(triggerReady, questTriggerDescription)
		{
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.VisitFriend -= VisitFriend;
		}
		
		~NeighborVisitedQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.VisitFriend += VisitFriend;
		}
		
		private void VisitFriend(UPFriend friend)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Visiting any friend fires the trigger. Only a visit after subscription counts.
			m_state = true;
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}

	/// <summary>
	/// Neighbours count quest trigger controller.
	/// </summary>
	public class NeighboursCountQuestTriggerController : BaseQuestTriggerController<NeighboursCountQT>
	{
		/// <summary>
		/// Initializing a new instance of the <see cref="ZennoNix.Catalog.NeighboursCountQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public NeighboursCountQuestTriggerController(Action<IQuestTriggerController> triggerReady, NeighboursCountQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so a friend count already reached fires the
			// trigger at construction.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~NeighboursCountQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Inclusive: 3 friends meet a required count of 3.
			if (userProfile.Friends.Objects.Length >= QuestTriggerDescription.Count)
			{
				m_state = true;
			}

			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
	/// <summary>
	/// Quest completed quest trigger controller.
	/// </summary>
	public class QuestCompletedQuestTriggerController : BaseQuestTriggerController<CompletedQuestQT>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ZennoNix.Catalog.QuestCompletedQuestTriggerController"/> class.
		/// </summary>
		/// <param name='triggerReady'>
		/// Trigger ready.
		/// </param>
		/// <param name='questTriggerDescription'>
		/// Quest trigger description.
		/// </param>
		public QuestCompletedQuestTriggerController(Action<IQuestTriggerController> triggerReady, CompletedQuestQT questTriggerDescription, UPProfile userProfile) : base(triggerReady, questTriggerDescription)
		{
			// Checks the current profile immediately, so prerequisite quests already completed
			// fire the trigger at construction.
			UserProfileWasUpdated(userProfile);
		}
		
		public override void Reset()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		}
		
		~QuestCompletedQuestTriggerController()
		{
			Reset();
		}
		
		protected override void Init()
		{
			GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
		}
		
		private void UserProfileWasUpdated(UPProfile userProfile)
		{
			if (IsConditionTrue())
			{
				return;
			}
			
			// Every listed quest must be completed. An empty list makes the trigger true at once.
			m_state = true;
			foreach (var quest in QuestTriggerDescription.Quests)
			{
				if (!userProfile.QuestsCompleted.IsObjectExists(quest.XmlModel.id))
				{
					m_state = false;
					break;
				}
			}
			
			if (IsConditionTrue())
			{
				TriggerReady();
			}
		}
	}
	
}
