/*
 * Tests for quests: how they are offered, tracked on screen, completed, skipped and paid, and for
 * the triggers and conditions behind them. The scene-level tests drive GameRun input and read
 * labels with Line. The rule-level tests build controllers directly and fire events through
 * GameEventsManager.SharedInstance. That instance is shared, so each controller built by a test is
 * Reset at its end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Quests;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;

namespace Game.Tests
{
	/// <summary>Quests offered, progressed, skipped and completed; and the rules they rest on.</summary>
	public class QuestTests
	{
		private static UserProfileManager Profiles { get { return UserProfileManager.GetInstance(); } }

		private static Quest CatalogQuest(string id) { return CatalogManager.Shared.QuestsCatalogManager.GetQuest(id); }

		/// <summary>
		/// Returns the last screen line whose trimmed text starts with the name and " : ", or an
		/// empty string, so a missing label makes Assert.Contains fail on an empty line rather than
		/// on null.
		/// </summary>
		private static string Line(GameRun run, string name)
		{
			return run.Screen().Split('\n').LastOrDefault(l => l.TrimStart().StartsWith(name + " : ")) ?? "";
		}

		[Fact]
		public void NewPlayerGetsTheFirstQuestShownAndKeptAfterRestart()
		{
			GameRun run = GameRun.Start("click guestButton\nframes 100");
			run.ClosePopups("questCompleteButton");
			Assert.Contains("New quest: First Building", Line(run, "questCompleteTitleLabel"));
			run.ToHome();
			// The tracker shows no progress yet: 0 of 1.
			Assert.Contains("First Building (0/1)", Line(run, "quest quest.qFirstBuilding"));

			run.Again("frames 100");
			// Only the output since the last startup scene is searched; the quest is loaded from
			// the profile, not offered again, and exactly one controller exists.
			Assert.DoesNotContain("New quest: quest.qFirstBuilding", run.Output.Substring(run.Output.LastIndexOf("Scene Startup loaded")));
			Assert.Equal("quest.qFirstBuilding", Profiles.Quests.GetCurrentQuests().Single().QuestDescription.XmlModel.id);
			Assert.Single(QuestsManager.GetInstance().QuestControllers);
		}

		[Fact]
		public void BuildingAndBuyingCompleteTheChainAndPayTheRewards()
		{
			GameRun run = GameRun.Home();
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action Cafe\nclick FieldSlot01\nframes 30");
			Assert.Contains("Quest completed: First Building", Line(run, "questCompleteTitleLabel"));
			Assert.Contains("200 Coins, 20 experience", Line(run, "questCompleteRewardLabel"));
			UPProfile profile = Profiles.GetProfile().Profile;
			// The cafe's 500 coins are taken at once, but the reward waits for the popup button:
			// FirstDayCoins - 500 + 200 afterwards.
			Assert.Equal(GameRun.FirstDayCoins - 500, profile.Coins);

			run.Input("click questCompleteButton\nframes 30");
			Assert.Equal(GameRun.FirstDayCoins - 500 + 200, profile.Coins);
			Assert.Equal(20, profile.Experience);
			Assert.Contains(profile.QuestsCompleted.Objects, q => q.QuestDescription == CatalogQuest("quest.qFirstBuilding"));
			// Closing the completion popup offers the next quest in the chain.
			Assert.Contains("New quest: Tea Time", Line(run, "questCompleteTitleLabel"));

			run.Input("click questCompleteButton\nclick toolsShopButton\nclick shop Food\nclick action Tea\nclick shopCloseButton\nframes 30");
			Assert.Contains("Quest completed: Tea Time", Line(run, "questCompleteTitleLabel"));
			run.Input("click questCompleteButton\nframes 30\nclick questCompleteButton\nframes 30");
			Assert.Equal(12, profile.Money);
			// The current quests are expected in this order.
			Assert.Equal(new[] { "quest.qFishingCatchingTutorial", "quest.qCatchPerch" },
				Profiles.Quests.GetCurrentQuests().Select(q => q.QuestDescription.XmlModel.id).ToArray());
			Assert.Contains("Perch Hunter (0/1)", Line(run, "quest quest.qCatchPerch"));
		}

		[Fact]
		public void TravelAndACaughtFishCompleteTheFishingQuest()
		{
			GameRun run = GameRun.Home();
			QuestsManager.GetInstance().StartNewQuest(CatalogQuest("quest.qFishingCatchingTutorial"));
			run.Input("click toolsMapButton\nclick map_location.lakeMichigan\nframes 100\nclick strikeButton");
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			Assert.Contains("Travel to Lake Michigan done", Line(run, "condition quest.qFishingCatchingTutorial 0"));
			// Up to 60 rounds: click the reel knob when it shows, otherwise wait 30 frames, and
			// stop once a fishing result is logged, so the loop cannot run forever.
			for (int i = 0; i < 60 && !run.Output.Contains("Fishing result:"); i++)
			{
				run.Input(run.Screen().Contains("reelKnob") ? "click reelKnob" : "frames 30");
			}
			Assert.Contains("Fishing result: FishCought", run.Output);
			int coins = Profiles.GetProfile().Profile.Coins;
			run.Input("click fishResultKeepButton\nframes 30");
			Assert.Contains("Quest completed: First Catch", Line(run, "questCompleteTitleLabel"));
			run.Input("click questCompleteButton\nframes 10");
			// The catch quest pays 100 coins once the popup is closed.
			Assert.Equal(coins + 100, Profiles.GetProfile().Profile.Coins);
		}

		[Fact]
		public void SkippingAConditionIsRefusedWithoutShinersAndPaidWithThem()
		{
			GameRun run = GameRun.Home();
			UPProfile profile = Profiles.GetProfile().Profile;
			// 6 taken leaves 4 shiners, and the skip is refused.
			Profiles.Resource.ChangeMoney(-6);
			run.Input("click skip quest.qFirstBuilding 0\nframes 10");
			Assert.Contains(Localization.Translate("IDS_QUEST_SKIP_NOT_ENOUGH_MONEY"), run.Screen());
			Assert.Equal(4, profile.Money);
			Assert.Contains("Build a cafe 0/1", Line(run, "condition quest.qFirstBuilding 0"));

			Profiles.Resource.ChangeMoney(1);
			// warningButton1 closes the refusal first. With 5 shiners the skip is paid and leaves
			// 0, so it costs 5.
			run.Input("frames 10\nclick warningButton1\nclick skip quest.qFirstBuilding 0\nframes 10");
			Assert.Equal(0, profile.Money);
			Assert.Contains("Build a cafe done", Line(run, "condition quest.qFirstBuilding 0"));
			Assert.Contains("Quest completed: First Building", Line(run, "questCompleteTitleLabel"));
		}

		[Fact]
		public void TriggersHoldOnTheProfileOrAtTheMomentOfTheirEvent()
		{
			GameRun.Start("click guestButton\nframes 100").ClosePopups();
			UPProfile profile = Profiles.GetProfile().Profile;
			List<Quest> ready = new List<Quest>();
			PotentialQuestController buyTea = new PotentialQuestController(p => ready.Add(p.Quest), CatalogQuest("quest.qBuyTea"));
			buyTea.Init(profile);
			Assert.False(buyTea.IsQuestReady);
			// Completing the open first quest makes the tea quest ready, and the callback receives
			// it.
			Profiles.Quests.CompleteQuest(Profiles.Quests.GetCurrentQuests().Single());
			Assert.Equal(new[] { CatalogQuest("quest.qBuyTea") }, ready);

			Quest onSiteView = new Quest(new ZennoNix.Catalog.XMLModel.QuestsCatalogQuest
				{ id = "quest.test", Triggers = new object[] { new SiteViewOpenedQT() } });
			// A quest built in code with a single trigger on the site view opening.
			onSiteView.SetCrossReferences();
			PotentialQuestController siteView = new PotentialQuestController(p => ready.Add(p.Quest), onSiteView);
			siteView.Init(profile);
			Assert.False(siteView.IsQuestReady);
			GameEventsManager.SharedInstance.OnSiteViewOpened();
			Assert.Same(onSiteView, ready.Last());
			// The callback fires at the event, but IsQuestReady stays false, because this trigger
			// holds only at the moment of its event.
			Assert.False(siteView.IsQuestReady);
			buyTea.Reset();
			siteView.Reset();
		}

		[Fact]
		public void ConditionsCountOnlyWhatTheirFiltersName()
		{
			GameRun.Start("click guestButton\nframes 100").ClosePopups();
			UPProfile profile = Profiles.GetProfile().Profile;
			FishSpecies perch = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.perch");
			FishSpecies bream = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.bream");
			FishingLocation lake = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation("location.lakeMichigan");
			List<IQuestConditionController> done = new List<IQuestConditionController>();

			UPQuestConditionState perchState = new UPQuestConditionState();
			IQuestConditionController perches = Controller(CatalogQuest("quest.qCatchPerch").Conditions[0], perchState, done, profile);
			GameEventsManager.SharedInstance.OnFishWasCaught(bream, false, false, 1f, lake, null, null, null, null, null);
			GameEventsManager.SharedInstance.OnFishWasCaught(perch, false, false, 1f, lake, null, null, null, null, null);
			// The bream is ignored and the perch counts, so the count is 1.
			Assert.Equal(1, perchState.Number);

			UPQuestConditionState cafeState = new UPQuestConditionState();
			IQuestConditionController cafe = Controller(CatalogQuest("quest.qFirstBuilding").Conditions[0], cafeState, done, profile);
			GameEventsManager.SharedInstance.OnBuildingWasBuilt(CatalogManager.Shared.BuildingManager.GetBuilding("building.baitShop"));
			// Another building does not satisfy the cafe condition.
			Assert.False(cafe.IsConditionTrue());
			GameEventsManager.SharedInstance.OnBuildingWasBuilt(CatalogManager.Shared.BuildingManager.GetBuilding("building.cafe"));
			Assert.True(cafe.IsConditionTrue());

			IQuestConditionController tea = Controller(CatalogQuest("quest.qBuyTea").Conditions[0], new UPQuestConditionState(), done, profile);
			Assert.False(tea.IsConditionTrue());
			Profiles.Inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem("inv.drink.tea"), 1);
			// The tea condition reads the inventory directly and turns true as soon as the item is
			// added, with no event fired.
			Assert.True(tea.IsConditionTrue());

			UPQuestConditionState riseState = new UPQuestConditionState();
			IQuestConditionController rise = Controller(new RiseReputationQC(new ZennoNix.Catalog.XMLModel.RiseReputationQC { Reputation = 5 }),
				riseState, done, profile);
			Profiles.Resource.BuyReputation(3, 0, iGUI.Currency.Coins);
			Profiles.Resource.BuyReputation(1, 0, iGUI.Currency.Coins);
			// Reputation bought in steps of 3 and 1 adds up to 4, below the 5 required, so this
			// condition does not complete.
			Assert.Equal(4, riseState.Number);
			// Only the cafe and tea conditions reported completion, in that order.
			Assert.Equal(new[] { cafe, tea }, done);
			foreach (IQuestConditionController c in new[] { perches, cafe, tea, rise }) c.Reset();
		}

		private static IQuestConditionController Controller(IQuestCondition condition, UPQuestConditionState state,
			List<IQuestConditionController> done, UPProfile profile)
		{
			// done.Add is the completion callback, and the second callback does nothing.
			return QuestConditionControllerFactory.CreateQuestConditionController(condition, done.Add, c => { }, state, profile);
		}
	}
}
