/*
 * Plays the home site through GameRun input scripts and checks the management scene, building
 * slots, lakes and fish breeding, level-ups, panels, the camera and the handling of server
 * failures. Helpers find a building by its slot, place a building from the shop, and move game
 * time on by restarting MainTimer from a later moment. Profile and Director fetch their singletons
 * on each access. Some tests set state directly through manager calls, or through reflection on
 * the emergency handler's private fields, rather than through the screens.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>The home site, and the rules it rests on.</summary>
	public class SiteTests
	{
		/// <summary>
		/// Profile returns the manager, not a profile. Both properties are fetched on every use.
		/// </summary>
		private static UserProfileManager Profile { get { return UserProfileManager.GetInstance(); } }
		private static ManagementLogicDirector Director { get { return ManagementLogicDirector.GetInstance(); } }

		private static UPBuilding FieldBuilding(int slot)
		{
			// Returns null for an empty slot, which the move and sell test checks.
			return Profile.GetProfile().Profile.Field.Buildings.Objects.FirstOrDefault(b => b.SlotIndex == slot);
		}

		private static void Build(GameRun run, string name, int slot)
		{
			// The slot is padded to two digits to match object names such as FieldSlot05. Two
			// questCompleteButton clicks follow the placement.
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action " + name + "\nclick FieldSlot" + slot.ToString("00")
				+ "\nclick questCompleteButton\nclick questCompleteButton");
		}

		/// <summary>The server's clock (and so the game's) moves on.</summary>
		private static void Later(GameRun run, TimeSpan span)
		{
			// Restarting the timer from a later moment moves the game clock forward, and two
			// frames let buildings and lakes catch up.
			MainTimer.InitTimer(MainTimer.Now + span);
			run.Input("frames 2");
		}

		[Fact]
		public void TripEndsOnTheSiteWithItsPanels()
		{
			GameRun run = GameRun.Home();
			// The management scene loads exactly once on the way home.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Output, "Loading management scene"));
			string screen = run.Screen();
			Assert.Contains("resCoinsLabel : iGUILabel \"Coins: " + GameRun.FirstDayCoins + "\"", screen);
			Assert.Contains("Level 1, experience 0/110", screen);
			Assert.Contains("Attraction level 1", screen);
			Assert.Contains("toolsMapButton : iGUIButton [click]", screen);
			// The field slots are live scene objects that carry the slot component.
			Assert.NotNull(GameObject.Find("FieldSlot01").GetComponent<MOFieldBuildingSlot>());
		}

		[Fact]
		public void BuildingFromTheShopTakesTheSlotAndTheCoins()
		{
			GameRun run = GameRun.Home();
			Build(run, "Cafe", 1);
			// The cafe fills slot 1 and costs 300 coins.
			Assert.Equal("building.cafe", FieldBuilding(1).Type.XmlModel.id);
			Assert.Contains("Coins: " + (GameRun.FirstDayCoins - 300), run.Screen());
		}

		[Fact]
		public void ShopCellsSayWhyABuildingCanNotBeBuilt()
		{
			GameRun run = GameRun.Home();
			Build(run, "Cafe", 1);
			run.Input("click toolsShopButton\nclick shop Buildings");
			string screen = run.Screen();
			// With the cafe placed, its cell shows the short reason that there is no free slot for
			// it.
			Assert.Contains("action Cafe : iGUIButton \"" + Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_SHORT"), screen);
			Assert.Contains("action Motel : iGUIButton \"Level 2\"", screen);
			// Tapping a locked cell shows the reason sheet and does not start placement.
			run.Input("click action Bait Shop");
			Assert.Contains("sheetLabel0 : iGUILabel \"Not enough money\"", run.Screen());
			Assert.False(Director.Buildings.IsEditingBuildings);
			run.Input("click iGUIButton\nclick action Motel");
			Assert.False(Director.Buildings.IsEditingBuildings);
			run.Input("click iGUIButton\nclick shopCloseButton");
			// Asking the director directly for another cafe is refused with the long no-slots
			// text.
			Director.Buildings.BeginCreateBuilding(CatalogManager.Shared.BuildingManager.GetBuilding("building.cafe"));
			run.Input("frames 2");
			Assert.Contains(Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG"), run.Screen());
			Assert.False(Director.Buildings.IsEditingBuildings);
		}

		[Fact]
		public void MoveSwapSellAndCancelEditBuildings()
		{
			GameRun run = GameRun.Home();
			Profile.Resource.ChangeCoins(3000);
			Build(run, "Total Weight Competition", 5);
			// Move: pick slot 5, then the empty slot 6.
			run.Input("click toolsMoveButton\nclick FieldSlot05\nclick FieldSlot06");
			Assert.Null(FieldBuilding(5));
			Assert.Equal("building.totalWeightCompetition", FieldBuilding(6).Type.XmlModel.id);
			Build(run, "Heaviest Fish Competition", 5);
			// Moving onto an occupied slot swaps the two buildings.
			run.Input("click toolsMoveButton\nclick FieldSlot05\nclick FieldSlot06");
			Assert.Equal("building.totalWeightCompetition", FieldBuilding(5).Type.XmlModel.id);
			Assert.Equal("building.singleWeightCompetition", FieldBuilding(6).Type.XmlModel.id);
			int coins = Profile.GetProfile().Profile.Coins;
			// Removal asks for confirmation on warningButton1 and gives back some coins.
			run.Input("click toolsRemoveButton\nclick FieldSlot06\nclick warningButton1");
			Assert.Null(FieldBuilding(6));
			Assert.True(Profile.GetProfile().Profile.Coins > coins);
			// Cancel leaves edit mode and makes the shop button clickable again.
			run.Input("click toolsMoveButton\nclick toolsCancelButton");
			Assert.False(Director.Buildings.IsEditingBuildings);
			Assert.Contains("toolsShopButton : iGUIButton [click]", run.Screen());
		}

		[Fact]
		public void ReadyBuildingsGiveCoinsAndBaitsAndOthersShowTheirCountdown()
		{
			GameRun run = GameRun.Home();
			Profile.Resource.ChangeCoins(700);
			Build(run, "Cafe", 1);
			Build(run, "Bait Shop", 2);
			// A cafe still at work shows a countdown starting at 59: instead of a ready icon.
			run.Input("tap cafe(Clone)");
			Assert.DoesNotContain("building_done", run.Screen());
			Assert.Contains("timerLabel3d : iGUILabel \"59:", run.Screen());
			UPProfile profile = Profile.GetProfile().Profile;
			int coins = profile.Coins, experience = profile.Experience, energy = Profile.Resource.GetCurrentEnergy();
			// Two hours later both buildings are ready.
			Later(run, TimeSpan.FromHours(2));
			Assert.Contains("building_done : iGUIButton [click]", run.Screen());
			// The cafe by a tap on its model, the bait shop by its ready icon.
			run.Input("tap cafe(Clone)\nclick building_done");
			// The cafe pays 50 coins, and across both collections energy drops by exactly one.
			Assert.Equal(coins + 50, profile.Coins);
			Assert.True(profile.Experience >= experience + 20);
			Assert.Equal(energy - 1, Profile.Resource.GetCurrentEnergy());
			Assert.DoesNotContain("building_done", run.Screen());
		}

		[Fact]
		public void TappedLakeIsBoughtStockedAndItsFishBreedAsTimePasses()
		{
			GameRun run = GameRun.Home();
			run.Input("tap Lake_lake.small");
			Assert.Contains("choiceTitleLabel : iGUILabel \"Small Lake\"", run.Screen());
			run.Input("click lakeBuyButton\nclick infoCloseButton");
			// The lake state exists once the lake is bought.
			UPLake lake = Profile.Lakes.GetLakeState(CatalogManager.Shared.PlayerSiteManager.GetLake("lake.small"));
			Assert.NotNull(lake);
			// The perch stock costs 100, starts small and breeding, and shows a speedup button.
			run.Input("click lakeBuy_fish.perch");
			Assert.Contains("Coins: " + (GameRun.FirstDayCoins - 100), run.Screen());
			UPFishPopulation perch = lake.FishPopulation.Objects.Single();
			Assert.Equal(FishSpeciesAmount.small, perch.Amount);
			Assert.Equal(UPFishPopulation.FP_STATE.Breeding, perch.State);
			Assert.Contains("lakeSpeedup_fish.perch", run.Screen());
			// BreedTime counts minutes; one minute past it completes the step, so small becomes
			// normal and the state returns to Idle.
			Later(run, TimeSpan.FromMinutes(perch.Species.XmlModel.BreedTime + 1));
			Assert.Equal(FishSpeciesAmount.normal, perch.Amount);
			Assert.Equal(UPFishPopulation.FP_STATE.Idle, perch.State);
		}

		[Fact]
		public void WorldMapTravelsToALocationAndTheTripComesHome()
		{
			GameRun run = GameRun.Home();
			run.Input("click toolsMapButton");
			// The tournament on the map is shown locked.
			Assert.Contains("map_tournament.michiganCup : iGUIButton \"Tournament (locked)", run.Screen());
			// Travelling loads the location's scene, and the return button brings the trip home.
			run.Input("click map_location.lochNess\nframes 60");
			Assert.Equal("01_LohNess", Application.loadedLevelName);
			run.Input("click toolsReturnButton\nframes 100");
			Assert.Equal("management", Application.loadedLevelName);
		}

		[Fact]
		public void BaitsAndAFishStockFromBuildingsAreNamedInWords()
		{
			GameRun run = GameRun.Home();
			Profile.Resource.ChangeCoins(3000);
			Build(run, "Bait Shop", 2);
			Later(run, TimeSpan.FromHours(3));
			run.Input("tap bait_shop(Clone)");
			// The ready bait shop shows its yield in words.
			Assert.Contains("\"+5 Worms\"", run.Screen());
			run.Input("tap Lake_lake.small\nclick lakeBuyButton\nclick infoCloseButton\nclick lakeBuy_fish.perch\nclick choiceCloseButton");
			// The perch population is set to abundant directly, so the competition sees a large
			// stock.
			Profile.Lakes.GetLakeState(CatalogManager.Shared.PlayerSiteManager.GetLake("lake.small")).FishPopulation.Objects.Single().Amount = FishSpeciesAmount.abundant;
			// Placing a competition at lake slot 2 names the one perch it will draw.
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action Total Weight Competition\nclick LakeSlot02");
			Assert.Contains("\"+1 Perch\"", run.Screen());
			Assert.Contains("a large stock of Perch!", run.Screen());
		}

		[Fact]
		public void PanelsArePassiveUnderADialogAndWorkAgainWhenItCloses()
		{
			GameRun run = GameRun.Home();
			// While the lake dialog is open, the move tool is ignored and the panel buttons are
			// passive.
			run.Input("tap Lake_lake.small\nclick toolsMoveButton");
			Assert.False(Director.Buildings.IsEditingBuildings);
			Assert.Contains("questsVisibilityButton : iGUIButton [passive]", run.Screen());
			run.Input("click choiceCloseButton\nclick toolsMoveButton");
			// With the dialog closed, the same move click enters edit mode.
			Assert.True(Director.Buildings.IsEditingBuildings);
		}

		[Fact]
		public void CompetitionBuildingOpensItsRecords()
		{
			GameRun run = GameRun.Home();
			Profile.Resource.ChangeCoins(1000);
			Build(run, "Total Weight Competition", 5);
			// Tapping the competition's slot opens its records with a compete button.
			run.Input("tap FieldSlot05");
			Assert.Contains("choiceTitleLabel : iGUILabel \"Total Weight Competition\"", run.Screen());
			Assert.Contains("recordsCompeteButton", run.Screen());
		}

		[Fact]
		public void LevelUpShowsThePopupWithAShinerAndRefillsAndAsksForARatingFromLevel5()
		{
			GameRun run = GameRun.Home();
			// Energy drops by 5 first, so the refill on level-up can be seen.
			Profile.Resource.ChangeEnergy(-5);
			int money = Profile.GetProfile().Profile.Money;
			// 110 experience is exactly level 1's requirement. Levelling up adds one shiner and
			// refills energy to the maximum.
			Profile.Resource.AddExperience(110);
			run.Input("frames 2");
			Assert.Equal(2, Profile.GetProfile().Profile.Level);
			Assert.Equal(money + 1, Profile.GetProfile().Profile.Money);
			Assert.Equal(Profile.Resource.GetMaxEnergy(), Profile.Resource.GetCurrentEnergy());
			Assert.Contains("levelupLevelLabel : iGUILabel \"Level 2!\"", run.Screen());
			// No rating is asked at level 2.
			Assert.DoesNotContain("rateLaterButton", run.Screen());
			run.Input("click levelupCloseButton");
			Assert.DoesNotContain("levelupLevelLabel", run.Screen());
			while (Profile.GetProfile().Profile.Level < 5) Profile.Resource.AddExperience(Profile.Resource.GetExperienceToNextLevel());
			// Each remaining level's amount was fed in until level 5. These clicks close the three
			// further popups and decline the rating.
			run.Input("frames 2\nclick levelupCloseButton\nclick levelupCloseButton\nclick levelupCloseButton\nclick rateLaterButton");
			Assert.Equal(5, Profile.GetProfile().Profile.Level);
			// Declining sets the next ask to 5 + 16 / 5, which with integer division is level 8.
			Assert.Equal(5 + 16 / 5, Profile.GetProfile().Profile.RateMeNextLevelAnadroid);
		}

		[Fact]
		public void MainMenuTogglesAudioAndReelShowsAboutAndSignsOut()
		{
			GameRun run = GameRun.Home();
			// One click each turns sound and music off and auto reel on, then opens the about
			// dialog.
			run.Input("click toolsMainMenuButton\nclick mainSoundButton\nclick mainMusicButton\nclick mainReelButton\nclick mainAboutButton");
			Assert.False(PrefsManager.IsSoundOn);
			Assert.False(PrefsManager.IsMusicOn);
			Assert.True(PrefsManager.IsAutoReelOn);
			Assert.Contains("aboutTextLabel", run.Screen());
			// Under the about dialog, the sign button and the management screen are passive.
			Assert.Contains("mainSignButton : iGUIButton [passive]", run.Screen());
			Assert.Contains("managementScreen : iGUIContainer [passive]", run.Screen());
			// Signing out returns to Login, where the guest button shows.
			run.Input("click aboutCloseButton\nclick mainSignButton\nframes 20");
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Contains("guestButton", run.Screen());
		}

		[Fact]
		public void PanAndZoomChangeTheViewKeptForTheNextVisit()
		{
			GameRun run = GameRun.Home();
			// Levels up to 2 and closes the popup so the tool clicks get through.
			Profile.Resource.AddExperience(110);
			run.Input("frames 2\nclick levelupCloseButton");
			CameraZoom zoom = Camera.main.GetComponent<CameraZoom>();
			float before = zoom.Zoom;
			run.Input("click toolsZoomInButton");
			Assert.True(zoom.Zoom < before);
			before = zoom.Zoom;
			// Both the zoom-in button and the pinch lower Zoom.
			run.Input("pinch 20");
			Assert.True(zoom.Zoom < before);
			float zoomed = zoom.Zoom;
			Vector3 position = Camera.main.transform.position;
			// Dragging left and up moves the camera right and down.
			run.Input("drag -200 100");
			Vector3 panned = Camera.main.transform.position;
			Assert.True(panned.x > position.x && panned.y < position.y);
			// The new position is saved to prefs straight away.
			Assert.Equal(panned, PrefsManager.ManagementCameraPosition);
			// Reloading the management scene restores the saved view.
			SceneLoader.LoadManagementSceneOwnerMode();
			run.Input("frames 60");
			Assert.Equal("management", Application.loadedLevelName);
			// Zoom is compared to 3 decimal places.
			Assert.Equal(zoomed, Camera.main.GetComponent<CameraZoom>().Zoom, 3);
			Assert.Equal(panned, Camera.main.transform.position);
		}

		[Fact]
		public void PanelButtonsShowAndHideThePanelsWhichShareASmallScreen()
		{
			GameRun run = GameRun.Home();
			// Hiding quests changes both the preference and the panel.
			run.Input("click questsVisibilityButton");
			Assert.False(PrefsManager.IsQuestsPanelOn);
			Assert.False(Director.GUIDirector.ManagementScreen.QuestsPanel.Script.Visibility);
			// Friends clicked twice ends with friends on, clients off and special resources on.
			run.Input("click toolsFriendsButton\nclick toolsFriendsButton");
			Assert.True(PrefsManager.IsFriendsPanelOn);
			Assert.False(PrefsManager.IsClientsPanelOn);
			Assert.True(PrefsManager.IsSpecResourcesPanelOn);
			// Showing clients hides both friends and special resources.
			run.Input("click clientsVisibilityButton");
			Assert.True(Director.GUIDirector.ManagementScreen.ClientsPanel.Script.Visibility);
			Assert.False(PrefsManager.IsFriendsPanelOn);
			Assert.False(PrefsManager.IsSpecResourcesPanelOn);
		}

		[Fact]
		public void PlusButtonsOpenTheShopOrTheInventoryOnTheRightTab()
		{
			GameRun run = GameRun.Home();
			// With no sandwich owned, energy + opens the shop at Sandwich, and coins + opens it at
			// Reputation.
			run.Input("click moreEnergyButton");
			Assert.Contains("itemNameLabel : iGUILabel \"Sandwich\"", run.Screen());
			run.Input("click shopCloseButton\nclick moreCoinsButton");
			Assert.Contains("itemNameLabel : iGUILabel \"Reputation\"", run.Screen());
			run.Input("click shopCloseButton");
			// Once a sandwich is owned, the same button opens the inventory instead.
			Profile.Inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem("inv.food.sandwich"), 1);
			run.Input("click moreEnergyButton");
			Assert.Contains("inventoryItems", run.Screen());
			Assert.DoesNotContain("shopItems", run.Screen());
		}

		[Fact]
		public void LostServerRetriesThenOffersOfflineThenLogsOut()
		{
			GameRun run = GameRun.Home();
			// The game server stops answering, and the coin change makes the next save request
			// fail.
			GameServer.Server.Shared.Settings.Reachable = false;
			Profile.Resource.ChangeCoins(1);
			run.Input("frames 10");
			// The handler and its first-failure time are private, so they are read through
			// reflection.
			object handler = typeof(ManagementLogicDirector).GetField("m_emergencyEventsHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Director);
			FieldInfo failTime = handler.GetType().GetField("m_firstRequestFailTime", BindingFlags.NonPublic | BindingFlags.Instance);
			// MaxValue means no failure has been recorded, so any other value shows the failure
			// was noted.
			Assert.NotEqual(DateTime.MaxValue, (DateTime)failTime.GetValue(handler));
			// Right after a failure no warning is shown.
			run.Input("frames 160");
			Assert.DoesNotContain("warningTextLabel", run.Screen());
			// Moving the failure three minutes into the past brings up the offer to play offline.
			failTime.SetValue(handler, DateTime.Now.AddMinutes(-3));
			run.Input("frames 160");
			Assert.Contains(Localization.Translate("IDS_LOST_CONNECTION_PLAY_OFFLINE"), run.Screen());
			run.Input("click warningButton1");
			// Eleven minutes back brings the emergency logout instead, which leads to Login.
			failTime.SetValue(handler, DateTime.Now.AddMinutes(-11));
			run.Input("frames 160");
			Assert.Contains(Localization.Translate("IDS_EMERGENCY_LOGOUT"), run.Screen());
			run.Input("click warningButton1\nframes 20");
			Assert.Equal("Login", Application.loadedLevelName);
		}

		[Fact]
		public void LakePricesLocksAndBreedingSteps()
		{
			GameRun run = GameRun.Home();
			run.Input("tap Lake_lake.small\nclick lakeBuyButton\nclick infoCloseButton\nclick lakeBuy_fish.perch");
			UserProfileLakesManager lakes = Profile.Lakes;
			UPLake lake = lakes.GetLakeState(CatalogManager.Shared.PlayerSiteManager.GetLake("lake.small"));
			UPFishPopulation perch = lake.FishPopulation.Objects.Single();
			// The new stock's speedup is priced at 5 shiners.
			Assert.Contains("left (5 shiners)", run.Screen());
			// The speedup spends 5 of the starting 10 shiners and makes the stock normal at once.
			run.Input("click lakeSpeedup_fish.perch");
			Assert.Equal(FishSpeciesAmount.normal, perch.Amount);
			Assert.Equal(10 - 5, Profile.GetProfile().Profile.Money);
			// Breed and thin out are each priced at 20 coins, but both buttons are passive here.
			Assert.Contains("lakeBreed_fish.perch : iGUIButton \"Breed Perch (20 coins)\" [passive]", run.Screen());
			Assert.Contains("Thin out Perch (20 coins)\" [passive]", run.Screen());
			// Called directly, StartBreeding charges 20 coins on top of the 100 for the stock and
			// takes an hour.
			lakes.StartBreeding(perch);
			Assert.Equal(GameRun.FirstDayCoins - 100 - 20, Profile.GetProfile().Profile.Coins);
			Assert.Equal(TimeSpan.FromMinutes(60), lakes.GetTimeToBreed(perch));
			run.Input("click choiceCloseButton\ntap Lake_lake.small");
			// Speeding up the hour-long breed is priced at 6 shiners.
			Assert.Contains("left (6 shiners)", run.Screen());
			// Cancelling perch breeding keeps the perch. Cancelling the bream just bought removes
			// it, leaving only perch, normal and idle.
			run.Input("click lakeCancel_fish.perch\nclick lakeBuy_fish.bream\nclick lakeCancel_fish.bream");
			Assert.Equal(new[] { perch }, lake.FishPopulation.Objects);
			Assert.Equal(FishSpeciesAmount.normal, perch.Amount);
			Assert.Equal(UPFishPopulation.FP_STATE.Idle, perch.State);
			// With zero coins, buying bream shows the no-money reason and adds nothing.
			Profile.Resource.ChangeCoins(-Profile.GetProfile().Profile.Coins);
			run.Input("click lakeBuy_fish.bream");
			Assert.Contains(Localization.Translate("IDS_UNLOCK_CONDITION_NO_MONEY"), run.Screen());
			Assert.Single(lake.FishPopulation.Objects);
		}

		[Fact]
		public void BaitsNeedEnergyAndTheBuildingSaysSo()
		{
			GameRun run = GameRun.Home();
			Profile.Resource.ChangeCoins(700);
			Build(run, "Bait Shop", 2);
			Later(run, TimeSpan.FromHours(3));
			// At zero energy, collecting baits is refused and the ready icon stays.
			Profile.Resource.ChangeEnergy(-Profile.Resource.GetCurrentEnergy());
			run.Input("tap bait_shop(Clone)");
			Assert.Contains(Localization.Translate("IDS_OUT_OF_ENERGY"), run.Screen());
			Assert.Contains("building_done : iGUIButton", run.Screen());
		}

		[Fact]
		public void SaveRejectedAfterAnotherDeviceAlertsAndQuits()
		{
			GameRun run = GameRun.Home();
			string user = Profile.GetUserID();
			// A second device logs in and saves the profile with its own session and revision.
			GameServer.LoginReply other = GameServer.Server.Shared.AutoLogin(user, "other-phone");
			GameServer.Server.Shared.UpdateProfile(other.Session, user, other.Profile, other.Revision, null);
			// The next save from this session is rejected. The auto-logout alert shows, and its
			// button asks the engine to quit.
			Profile.Resource.ChangeCoins(1);
			run.Input("frames 30");
			Assert.Contains(Localization.Translate("IDS_AUTO_LOGOUT"), run.Screen());
			run.Input("click warningButton1");
			Assert.True(Engine.QuitRequested);
		}
	}
}
