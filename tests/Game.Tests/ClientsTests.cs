/*
 * Drives the game through its GUI and profile to check clients, sponsors, levels, energy and
 * stamina, unlock terms and the help screens. Each test starts a GameRun, then changes the profile
 * directly or sends input lines (click by element name, frames to advance) and reads back the
 * screen text or the profile. Elements are found by screen lines of the form "name : Type", at any
 * indent. Elapsed time is faked by moving stored timestamps back rather than by waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>Clients, sponsors, levels and unlocks, energy and stamina, the help; and their rules.</summary>
	public class ClientsTests
	{
		private static UserProfileManager Profiles { get { return UserProfileManager.GetInstance(); } }

		private static UPProfile Profile { get { return Profiles.GetProfile().Profile; } }

		/// <summary>
		/// Takes the last matching line, so of several shown elements with one name the last listed
		/// wins; gives "" rather than null when none is shown, which tests compare against.
		/// </summary>
		private static string Line(GameRun run, string name)
		{
			return run.Screen().Split('\n').LastOrDefault(l => l.TrimStart().StartsWith(name + " : ")) ?? "";
		}

		/// <summary>
		/// Counts shown elements of that name, e.g. one clientButton per waiting client.
		/// </summary>
		private static int Count(GameRun run, string name)
		{
			return run.Screen().Split('\n').Count(l => l.TrimStart().StartsWith(name + " : "));
		}

		/// <summary>A level-2 player's site with a motel (room for 2 clients).</summary>
		private static GameRun SiteWithMotel()
		{
			// 110 experience is exactly what level 1 needs, so the level-up popup shows and is
			// closed before the motel is bought with the 500 coins and placed on FieldSlot03.
			GameRun run = GameRun.Home();
			Profiles.Resource.AddExperience(110);
			Profiles.Resource.ChangeCoins(500);
			run.Input("frames 10\nclick levelupCloseButton\nclick toolsShopButton\nclick shop Buildings\nclick action Motel\nclick FieldSlot03\nframes 10");
			Assert.Equal(2, Profiles.Clients.GetClientsMaximumCount());
			return run;
		}

		/// <summary>Time passes on the site: the last client came that many client periods (2 min) earlier.</summary>
		private static void ClientPeriodsPass(GameRun run, int periods)
		{
			// Moving the last arrival back stands in for elapsed time: 5 periods means 10 minutes.
			Profile.LastClient -= TimeSpan.FromMinutes(2 * periods);
			run.Input("frames 5");
		}

		[Fact]
		public void ClientsArriveOverTimeNeverPastTheMaximum()
		{
			GameRun run = SiteWithMotel();
			Assert.Equal(0, Count(run, "clientButton"));
			Assert.Contains("Clients: 2", Line(run, "clientsCountLabel"));
			// Half of a 2-minute period, hence 50% progress.
			Profile.LastClient -= TimeSpan.FromMinutes(1);
			run.Input("frames 5");
			Assert.Contains("Next client: 50%", Line(run, "clientsProgressLabel"));
			ClientPeriodsPass(run, 1);
			Assert.Equal(1, Count(run, "clientButton"));
			Assert.Contains("Angler", Line(run, "clientTitleLabel"));
			// Five more periods could bring five clients, but the motel's maximum of 2 caps the
			// count.
			ClientPeriodsPass(run, 5);
			Assert.Equal(2, Count(run, "clientButton"));
			Assert.Equal(2, Profiles.Clients.GetClientsCount());
		}

		[Fact]
		public void ServingAClientCostsEnergyAndPaysTheRewardAndWithoutEnergyAlerts()
		{
			GameRun run = SiteWithMotel();
			ClientPeriodsPass(run, 2);
			int coins = Profile.Coins, reputation = Profile.Reputation;
			run.Input("click clientButton");
			Assert.Contains("Angler is happy with your service!", Line(run, "questCompleteDescriptionLabel"));
			run.Input("click questCompleteButton");
			// One below a full 10: serving a client took one point of energy.
			Assert.Equal(9, Profiles.Resource.GetCurrentEnergy());
			Assert.True(Profile.Coins > coins || Profile.Reputation > reputation);
			Assert.Equal(1, Profiles.Clients.GetClientsCount());
			Assert.Equal(1, Count(run, "clientButton"));

			// At 0 energy the next serve shows the alert and the client stays.
			Profiles.Resource.ChangeEnergy(-9);
			run.Input("click clientButton");
			Assert.Contains(Localization.Translate("IDS_OUT_OF_ENERGY"), run.Screen());
			Assert.Equal(1, Profiles.Clients.GetClientsCount());
		}

		[Fact]
		public void ReputationBringsASponsorWhoseItemsUnlock()
		{
			GameRun run = GameRun.Home();
			run.Input("click toolsShopButton\nclick shop FishFinders");
			Assert.DoesNotContain("Money", Line(run, "action Sonar Fish Finder"));
			// 510 reputation, well past the 10 Tackle Co. needs; the frames let the sponsor popup
			// appear.
			Profiles.Resource.BuyReputation(510, 0, iGUI.Currency.Coins);
			run.Again("frames 100").ToHome();
			Assert.Contains("Tackle Co.", Line(run, "sponsorNameLabel"));
			Assert.Contains("Sonar Fish Finder", Line(run, "sponsorItemsLabel"));
			run.Input("click sponsorShareOrContinueButton");
			// Sharing needs Facebook, so no sponsor yet; it is added only after the info and
			// sponsor popups close.
			Assert.Empty(Profile.Sponsors.Objects);
			Assert.Contains("Facebook needed", Line(run, "infoTitleLabel"));
			run.Input("click infoCloseButton\nclick sponsorInfoCloseButton\nframes 10");
			Assert.True(Profile.Sponsors.IsObjectExists("sponsor.tackleCo"));
			run.Input("click sponsorInfoCloseButton\nclick toolsShopButton\nclick shop FishFinders");
			Assert.Contains("5 Money", Line(run, "action Sonar Fish Finder"));
		}

		[Fact]
		public void SponsorsListFlagsTheNewOneAndShowsItsItems()
		{
			GameRun run = GameRun.Home();
			// Applied directly and the scene reloaded, so the list shows the sponsor as new.
			SponsorManager.GetInstance().ApplyNewSponsor(CatalogManager.Shared.SponsorsManager.GetSponsor("sponsor.tackleCo"));
			SceneLoader.LoadManagementSceneOwnerMode();
			run.Input("frames 100\nclick sponsorPortraitButton");
			Assert.Contains("Tackle Co. (reputation 10) - new!", Line(run, "sponsor_sponsor.tackleCo"));
			run.Input("click sponsor_sponsor.tackleCo");
			Assert.Contains("Sonar Fish Finder", Line(run, "sponsorItemsLabel"));
			run.Input("click sponsorInfoCloseButton\nclick sponsorsCloseButton\nclick sponsorPortraitButton");
			// The closing quote right after the reputation shows the "- new!" suffix is gone once
			// the sponsor was viewed.
			Assert.Contains("Tackle Co. (reputation 10)\"", Line(run, "sponsor_sponsor.tackleCo"));
		}

		[Fact]
		public void ExperienceRaisesTheLevelWithPopupShinerAndRefill()
		{
			GameRun run = GameRun.Home();
			Profiles.Resource.ChangeEnergy(-4);
			Profiles.Resource.ChangeStamina(-3);
			// With the 100 from the bought Experience this is 200; 110 takes level 2, leaving the
			// asserted 90/140, and the level-up refills the lowered energy and stamina to 10.
			Profiles.Resource.AddExperience(100);
			run.Input("click toolsShopButton\nclick shop Resources\nclick action Experience\nframes 10");
			Assert.Contains("Level 2!", Line(run, "levelupLevelLabel"));
			Assert.Contains("Unlocked: Spoon", Line(run, "levelupUnlockedLabel"));
			Assert.Equal(2, Profile.Level);
			Assert.Equal(1, Profile.Money);
			Assert.Equal(10, Profiles.Resource.GetCurrentEnergy());
			Assert.Equal(10, Profiles.Resource.GetCurrentStamina());
			Assert.Contains("Level 2, experience 90/140", Line(run, "resLevelLabel"));
		}

		[Fact]
		public void EnergyComesBackEachPeriodAndPlusOpensTheConsumables()
		{
			GameRun run = GameRun.Home();
			Profiles.Resource.ChangeEnergy(-3);
			Profiles.Resource.ChangeStamina(-1);
			// Ten minutes give two energy points, 7 to 9, with 4:59 to the next, so one point per
			// 5 minutes; five minutes bring stamina from 9 back to 10.
			Profile.Energy.LastTime -= TimeSpan.FromMinutes(10);
			Profile.Stamina.LastTime -= TimeSpan.FromMinutes(5);
			run.Input("frames 5");
			Assert.Contains("Energy: 9/10 4:59", Line(run, "resEnergyLabel"));
			Assert.Contains("Stamina: 10/10", Line(run, "resStaminaLabel"));

			run.Input("click moreEnergyButton");
			Assert.Contains("itemNameLabel : iGUILabel \"Sandwich\"", run.Screen());
			run.Input("click action Sandwich\nclick shopCloseButton\nclick moreEnergyButton");
			Assert.Contains("inventoryPopup", run.Screen());
			Assert.True(Profiles.Inventory.HaveItemOfClass<Food>());
		}

		[Fact]
		public void SpendingChecksTheResourceAndShortCoinsOfferTheShop()
		{
			GameRun run = GameRun.Home();
			ResourceSpendController spend = ResourceSpendController.GetInstance();
			// All 10 energy spends down to 0; 11 stamina exceeds the 10 held, so none is spent and
			// the alert shows.
			spend.SpendEnergy(10);
			Assert.Equal(0, Profiles.Resource.GetCurrentEnergy());
			spend.SpendStamina(11);
			run.Input("frames 2");
			Assert.Contains(Localization.Translate("IDS_OUT_OF_STAMINA"), run.Screen());
			Assert.Equal(10, Profiles.Resource.GetCurrentStamina());
			run.Input("click warningButton1");
			// Short coins raise a warning whose first button opens the shop, where Experience
			// sells for 10 Money.
			spend.HandleNotEnoughCoins(true);
			run.Input("frames 2");
			Assert.Contains(Localization.Translate("IDS_NO_ENOUGH_COINS"), run.Screen());
			run.Input("click warningButton1");
			Assert.Contains("10 Money", Line(run, "action Experience"));
		}

		[Fact]
		public void HelpShowsTheSectionsAndStepsThroughTheirPages()
		{
			GameRun run = GameRun.Home();
			run.Input("click toolsMainMenuButton\nclick mainHelpButton");
			// Section 1 has two pages: continuing past the second closes the info and leaves the
			// section list shown.
			Assert.Contains("\"Tournaments\"", Line(run, "tutorialSection4"));
			run.Input("click tutorialSection1");
			Assert.Contains("First Catch", Line(run, "infoTitleLabel"));
			run.Input("click infoContinueButton");
			Assert.Contains("Reeling in", Line(run, "infoTitleLabel"));
			run.Input("click infoContinueButton");
			Assert.Equal("", Line(run, "infoTitleLabel"));
			Assert.Contains("tutorialSection1", run.Screen());
			run.Input("click tutorialSection3\nclick infoCloseButton");
			Assert.Equal("", Line(run, "infoTitleLabel"));
			run.Input("click tutorialCloseButton");
			Assert.DoesNotContain("tutorialSection1", run.Screen());
		}

		[Fact]
		public void SponsorNeedsMoreReputationThanItsNeed()
		{
			GameRun run = GameRun.Home();
			// 10 only equals Tackle Co.'s need of 10, and no sponsor is expected, so the need must
			// be exceeded.
			Profiles.Resource.BuyReputation(10, 0, iGUI.Currency.Coins);
			run.Again("frames 100").ToHome();
			Assert.Equal("", Line(run, "sponsorNameLabel"));
			Assert.Empty(Profile.Sponsors.Objects);
		}

		[Fact]
		public void ClientTypesArePickedByWeightAndAllZeroWeightsStillPickOne()
		{
			GameRun.Start();
			Dictionary<string, float> weights = new Dictionary<string, float> { { "a", 3f }, { "b", 1f }, { "c", 0f } };
			// Weights 3:1:0 over 400 draws expect about 300 "a", with 260 to 340 allowing for
			// chance; "c" with weight 0 must not appear, yet a lone zero-weight key is still
			// returned.
			List<string> picks = Enumerable.Range(0, 400).Select(i => SelectFromDictionary<string>.SelectRandomKey(weights)).ToList();
			Assert.DoesNotContain("c", picks);
			Assert.InRange(picks.Count(p => p == "a"), 260, 340);
			Assert.Equal("x", SelectFromDictionary<string>.SelectRandomKey(new Dictionary<string, float> { { "x", 0f } }));
		}

		[Fact]
		public void UnlockChecksReportEachUnmetTerm()
		{
			// A fresh guest at level 1: spinningPro needs level 3 and reports 1, the boat fails
			// both its level and items terms, and the sonar hangs only on a sponsor, met once
			// Tackle Co. is added.
			GameRun.Start("click guestButton\nframes 50");
			Func<string, UnlockConditionCheckingResult> check = id => new UnlockConditionCheckingResult(
				CatalogManager.Shared.InventoryManager.GetItem(id).UnlockConditionVariants.ConditionVariants[0], Profile);
			UnlockConditionCheckingResult rod = check("inv.rod.spinningPro");
			IUCCountableTerm level = (IUCCountableTerm)rod.Terms.Single();
			Assert.False(rod.Result);
			Assert.Equal(new object[] { UCTermType.UCTT_LEVEL, 3, 1, false }, new object[] { level.Type, level.RequiredValue, level.CurrentValue, level.Result });
			UnlockConditionCheckingResult boat = check("inv.transport.boat");
			Assert.Equal(new[] { UCTermType.UCTT_LEVEL, UCTermType.UCTT_ITEMS }, boat.Terms.Select(t => t.Type));
			Assert.All(boat.Terms, t => Assert.False(t.Result));
			Assert.True(check("inv.support.adBlocker").Result);
			Assert.Equal(UCTermType.UCTT_SPONSORS, check("inv.fishFinder.sonar").Terms.Single().Type);
			Assert.False(check("inv.fishFinder.sonar").Result);
			Profiles.Sponsors.AddNewSponsor(CatalogManager.Shared.SponsorsManager.GetSponsor("sponsor.tackleCo"));
			Assert.True(check("inv.fishFinder.sonar").Result);
		}

		[Fact]
		public void LevelNeedsTenLevelSquaredPlusHundredAndRateMeAsksFromLevelFive()
		{
			GameRun run = GameRun.Home();
			int ups = 0;
			Action up = () => ups++;
			GameEventsManager.SharedInstance.LevelWasUp += up;
			// Need is 10 times level squared plus 100: 110 at level 1, 140 at 2, 190 at 3. Adding
			// 400 leaves 400 - 110 - 140 = 150, short of 190, so level 3 with 150 and two
			// LevelWasUp events. 300 more gives 450 - 190 - 260 = 0 at level 5.
			Assert.Equal(110, Profiles.Resource.GetExperienceToNextLevel());
			Profiles.Resource.AddExperience(400);
			GameEventsManager.SharedInstance.LevelWasUp -= up;
			Assert.Equal(new[] { 3, 150, 2, 190 }, new[] { Profile.Level, Profile.Experience, ups, Profiles.Resource.GetExperienceToNextLevel() });
			run.Input("frames 5\nclick levelupCloseButton\nclick levelupCloseButton");
			Assert.Equal("", Line(run, "rateTextLabel"));
			Profiles.Resource.AddExperience(300);
			run.Input("frames 5\nclick levelupCloseButton");
			Assert.Contains("Level 5!", Line(run, "levelupLevelLabel"));
			// Below level 5 no rate text showed; choosing later at level 5 sets the next asking
			// level to 8.
			run.Input("click levelupCloseButton\nclick rateLaterButton");
			Assert.Equal(5, Profile.Level);
			Assert.Equal(8, Profile.RateMeNextLevelAnadroid);
		}

		[Fact]
		public void MaximaGrowWithHouseAndJacketAndUnlimitedEnergyIsNotSpent()
		{
			GameRun run = GameRun.Home();
			Profiles.Resource.ChangeCoins(300);
			// The house lifts maximum energy to 20 and the jacket maximum stamina to 20; while
			// unlimited energy is set, taking 5 leaves current energy at 10.
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action House\nclick FieldSlot04\nframes 5");
			Assert.Equal(20, Profiles.Resource.GetMaxEnergy());
			Profiles.Inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem("inv.cloth.jacket"), 1);
			Assert.Equal(20, Profiles.Resource.GetMaxStamina());
			Profiles.Resource.SetUnlimEnergyTill(MainTimer.Now.AddHours(1));
			Profiles.Resource.ChangeEnergy(-5);
			Assert.Equal(10, Profiles.Resource.GetCurrentEnergy());
		}
	}
}
