/*
 * Runtime quest built from one catalog XML entry. The constructor only stores the model, and
 * Triggers, Conditions and Reward stay null until SetCrossReferences builds them. That call casts
 * the triggers from the XML array and lets each resolve its links. It maps each XML condition to
 * its runtime class through CreateCondition and wraps the reward. Enabled and ToString read the
 * model directly.
 */
using System;
using System.Linq;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Catalog
{
	/// <summary>
	/// A quest of the catalog: its triggers, its conditions (in catalog order) and its reward.
	/// </summary>
	public class Quest
	{
		public Quest(XMLModel.QuestsCatalogQuest xmlModel)
		{
			XmlModel = xmlModel;
		}

		public XMLModel.QuestsCatalogQuest XmlModel { get; private set; }

		public bool Enabled { get { return XmlModel.Enabled; } }

		public IQuestCondition[] Conditions { get; private set; }

		public BaseQT[] Triggers { get; private set; }

		public Reward Reward { get; private set; }

		/// <summary>
		/// Runs once every catalog manager exists, as the conditions resolve their links.
		/// </summary>
		public void SetCrossReferences()
		{
			// A missing <Triggers> gives an empty array rather than null. Cast throws
			// InvalidCastException if an item is not a BaseQT.
			Triggers = (XmlModel.Triggers ?? new object[0]).Cast<BaseQT>().ToArray();
			foreach (var trigger in Triggers)
			{
				trigger.SetCrossReferences();
			}
			// ConvertAll keeps catalog order, so Conditions[i] comes from the i-th XML condition.
			// One unknown condition makes the whole call throw, leaving Triggers set but
			// Conditions and Reward as they were.
			Conditions = Array.ConvertAll(XmlModel.Conditions ?? new object[0], CreateCondition);
			// A quest without a reward gets one built from an empty XML reward, so Reward is not
			// null once this call has completed.
			Reward = new Reward(XmlModel.Reward ?? new XMLModel.Reward());
		}

		/// <summary>
		/// The runtime classes share the XML class names, so the XML side of each case is written
		/// with its XMLModel prefix. Each case builds the runtime class of the same name from the
		/// XML object.
		/// </summary>
		private static IQuestCondition CreateCondition(object xmlModel)
		{
			switch (xmlModel)
			{
				case XMLModel.AcquireLargeStockOfFishQC qc: return new AcquireLargeStockOfFishQC(qc);
				case XMLModel.AddFishToLakeQC qc: return new AddFishToLakeQC(qc);
				case XMLModel.AskForHelpQC qc: return new AskForHelpQC(qc);
				case XMLModel.BuildBuildingQC qc: return new BuildBuildingQC(qc);
				case XMLModel.BuyFishSpeciesQC qc: return new BuyFishSpeciesQC(qc);
				case XMLModel.BuyInventoryQC qc: return new BuyInventoryQC(qc);
				case XMLModel.BuyLakeQC qc: return new BuyLakeQC(qc);
				case XMLModel.CatchFishesQC qc: return new CatchFishesQC(qc);
				case XMLModel.CatchLootQC qc: return new CatchLootQC(qc);
				case XMLModel.ClearingFindingsQC qc: return new ClearingFindingsQC(qc);
				case XMLModel.ClearPlantQC qc: return new ClearPlantQC(qc);
				case XMLModel.CollectBaitsFromBuildingsQC qc: return new CollectBaitsFromBuildingsQC(qc);
				case XMLModel.CollectFromBuildingsQC qc: return new CollectFromBuildingsQC(qc);
				case XMLModel.CompetitonResultQC qc: return new CompetitonResultQC(qc);
				case XMLModel.CompleteFishSpeciesCollectionQC qc: return new CompleteFishSpeciesCollectionQC(qc);
				case XMLModel.CompleteLootsCollectionQC qc: return new CompleteLootsCollectionQC(qc);
				case XMLModel.EarnCoinsQC qc: return new EarnCoinsQC(qc);
				case XMLModel.FishingFriendLakeQC qc: return new FishingFriendLakeQC(qc);
				case XMLModel.FishSpeciesAmountQC qc: return new FishSpeciesAmountQC(qc);
				case XMLModel.FishWasCaughtQC qc: return new FishWasCaughtQC(qc);
				case XMLModel.FriendCompetitonResultQC qc: return new FriendCompetitonResultQC(qc);
				case XMLModel.GetInvitationQC qc: return new GetInvitationQC(qc);
				case XMLModel.GiveGiftsQC qc: return new GiveGiftsQC(qc);
				case XMLModel.HasBuildingQC qc: return new HasBuildingQC(qc);
				case XMLModel.HasFishInInventoryQC qc: return new HasFishInInventoryQC(qc);
				case XMLModel.HasInInventoryQC qc: return new HasInInventoryQC(qc);
				case XMLModel.HasResourceQC qc: return new HasResourceQC(qc);
				case XMLModel.HasSponsorQC qc: return new HasSponsorQC(qc);
				case XMLModel.HelpFriendInBuildingsQC qc: return new HelpFriendInBuildingsQC(qc);
				case XMLModel.JoinTournamentQC qc: return new JoinTournamentQC(qc);
				case XMLModel.NoBuildingQC qc: return new NoBuildingQC(qc);
				case XMLModel.NoInInventoryQC qc: return new NoInInventoryQC(qc);
				case XMLModel.RecordAttemptQC qc: return new RecordAttemptQC(qc);
				case XMLModel.RemoveFishFromLakeQC qc: return new RemoveFishFromLakeQC(qc);
				case XMLModel.RiseReputationQC qc: return new RiseReputationQC(qc);
				case XMLModel.SellInventoryQC qc: return new SellInventoryQC(qc);
				case XMLModel.SellLargeStockOfFishQC qc: return new SellLargeStockOfFishQC(qc);
				case XMLModel.ServeClientsQC qc: return new ServeClientsQC(qc);
				case XMLModel.TravelToLocationQC qc: return new TravelToLocationQC(qc);
				case XMLModel.UpgradeBuildingQC qc: return new UpgradeBuildingQC(qc);
				case XMLModel.UseFishFoodQC qc: return new UseFishFoodQC(qc);
				case XMLModel.VisitFriendQC qc: return new VisitFriendQC(qc);
				case XMLModel.WinTournamentQC qc: return new WinTournamentQC(qc);
				// A SpecificQC is told apart by its id attribute. Without one, id is "SpecificQC"
				// (BaseQC's default), which matches no case below and reaches the throw.
				case SpecificQC qc:
					switch (qc.id)
					{
						case "FishEscapedQC": return new FishEscapedQC(qc);
						case "FixItemQC": return new FixItemQC(qc);
						case "HaveNewNeighbourQC": return new HaveNewNeighbourQC(qc);
						case "WaitEnergyRestoringQC": return new WaitEnergyRestoringQC(qc);
						case "HurryByAskingHelpQC": return new HurryByAskingHelpQC(qc);
					}
					break;
			}
			// Reached by an unlisted type, an unknown SpecificQC id, or a null item, which matches
			// no pattern. The message appends the item's ToString, which is empty for null.
			throw new ArgumentException("Unexpected quest condition: " + xmlModel);
		}

		public override string ToString()
		{
			// For example, a quest with id "q1" prints as "Quest: q1".
			return "Quest: " + XmlModel.id;
		}
	}
}
