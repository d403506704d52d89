/*
 * Root of the quests catalog XML. It holds a list of quests, each with attributes, texts, a
 * picture, a reward and two polymorphic arrays, one of triggers and one of conditions. In both
 * arrays the element name selects the class to create. The runtime Quest wraps one
 * QuestsCatalogQuest and builds its objects from these arrays.
 */
using System.Xml.Serialization;

namespace ZennoNix.Catalog.XMLModel {
	#pragma warning disable 1591

	public class QuestsCatalog {
		/// <summary>
		/// Quests appear as repeated &lt;Quest&gt; children of the root, with no wrapping element.
		/// </summary>
		[XmlElement("Quest")]
		public QuestsCatalogQuest[] Quest { get; set; }
	}

	/// <summary>
	/// A quest: offered when all its triggers hold, completed when all its conditions are met.
	/// </summary>
	public class QuestsCatalogQuest {
		/// <summary>
		/// XmlSerializer calls this before reading attributes, so a quest without an Enabled
		/// attribute stays enabled.
		/// </summary>
		public QuestsCatalogQuest() {
			Enabled = true;
		}

		[XmlAttribute] public string id { get; set; }
		[XmlAttribute] public bool Enabled { get; set; }
		[XmlAttribute] public bool IsPopup { get; set; }
		[XmlAttribute] public bool IsControlPoint { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public Asset Picture { get; set; }
		public Reward Reward { get; set; }

		/// <summary>
		/// Inside &lt;Triggers&gt; the element name picks the class, e.g. &lt;LevelQT&gt; becomes a
		/// LevelQT. The array is typed object, so readers must cast; Quest casts each item to
		/// BaseQT.
		/// </summary>
		[XmlArray("Triggers")]
		[XmlArrayItem(typeof(ClientTypeAppearQT))]
		[XmlArrayItem(typeof(CompletedQuestQT))]
		[XmlArrayItem(typeof(CountryMapOpenedQT))]
		[XmlArrayItem(typeof(FirstSponsorAppearsQT))]
		[XmlArrayItem(typeof(InventoryQT))]
		[XmlArrayItem(typeof(LevelQT))]
		[XmlArrayItem(typeof(LootCaughtQT))]
		[XmlArrayItem(typeof(MonsterCaughtQT))]
		[XmlArrayItem(typeof(NeighborVisitedQT))]
		[XmlArrayItem(typeof(NeighboursCountQT))]
		[XmlArrayItem(typeof(SiteViewOpenedQT))]
		[XmlArrayItem(typeof(SomethingBrokenQT))]
		[XmlArrayItem(typeof(TrophyCaughtQT))]
		[XmlArrayItem(typeof(WorldMapOpenedQT))]
		public object[] Triggers { get; set; }

		/// <summary>
		/// Same scheme for &lt;Conditions&gt;. A new condition type needs an XmlArrayItem here and
		/// a case in Quest.CreateCondition. Without the first, its element is not read into this
		/// array; without the second, CreateCondition throws for it.
		/// </summary>
		[XmlArray("Conditions")]
		[XmlArrayItem(typeof(AcquireLargeStockOfFishQC))]
		[XmlArrayItem(typeof(AddFishToLakeQC))]
		[XmlArrayItem(typeof(AskForHelpQC))]
		[XmlArrayItem(typeof(BuildBuildingQC))]
		[XmlArrayItem(typeof(BuyFishSpeciesQC))]
		[XmlArrayItem(typeof(BuyInventoryQC))]
		[XmlArrayItem(typeof(BuyLakeQC))]
		[XmlArrayItem(typeof(CatchFishesQC))]
		[XmlArrayItem(typeof(CatchLootQC))]
		[XmlArrayItem(typeof(ClearingFindingsQC))]
		[XmlArrayItem(typeof(ClearPlantQC))]
		[XmlArrayItem(typeof(CollectBaitsFromBuildingsQC))]
		[XmlArrayItem(typeof(CollectFromBuildingsQC))]
		[XmlArrayItem(typeof(CompetitonResultQC))]
		[XmlArrayItem(typeof(CompleteFishSpeciesCollectionQC))]
		[XmlArrayItem(typeof(CompleteLootsCollectionQC))]
		[XmlArrayItem(typeof(EarnCoinsQC))]
		[XmlArrayItem(typeof(FishingFriendLakeQC))]
		[XmlArrayItem(typeof(FishSpeciesAmountQC))]
		[XmlArrayItem(typeof(FishWasCaughtQC))]
		[XmlArrayItem(typeof(FriendCompetitonResultQC))]
		[XmlArrayItem(typeof(GetInvitationQC))]
		[XmlArrayItem(typeof(GiveGiftsQC))]
		[XmlArrayItem(typeof(HasBuildingQC))]
		[XmlArrayItem(typeof(HasFishInInventoryQC))]
		[XmlArrayItem(typeof(HasInInventoryQC))]
		[XmlArrayItem(typeof(HasResourceQC))]
		[XmlArrayItem(typeof(HasSponsorQC))]
		[XmlArrayItem(typeof(HelpFriendInBuildingsQC))]
		[XmlArrayItem(typeof(JoinTournamentQC))]
		[XmlArrayItem(typeof(NoBuildingQC))]
		[XmlArrayItem(typeof(NoInInventoryQC))]
		[XmlArrayItem(typeof(RecordAttemptQC))]
		[XmlArrayItem(typeof(RemoveFishFromLakeQC))]
		[XmlArrayItem(typeof(RiseReputationQC))]
		[XmlArrayItem(typeof(SellInventoryQC))]
		[XmlArrayItem(typeof(SellLargeStockOfFishQC))]
		[XmlArrayItem(typeof(ServeClientsQC))]
		[XmlArrayItem(typeof(SpecificQC))]
		[XmlArrayItem(typeof(TravelToLocationQC))]
		[XmlArrayItem(typeof(UpgradeBuildingQC))]
		[XmlArrayItem(typeof(UseFishFoodQC))]
		[XmlArrayItem(typeof(VisitFriendQC))]
		[XmlArrayItem(typeof(WinTournamentQC))]
		public object[] Conditions { get; set; }
	}
	#pragma warning restore 1591
}
