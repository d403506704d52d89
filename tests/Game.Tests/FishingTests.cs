/*
 * Drives the fishing trip end to end through the host's text commands, then checks the rules
 * beneath it by calling the catching, generation, pricing and tournament logic directly. Screen
 * tests start from Trip, which logs a new guest in and closes the start popups, and read results
 * from the described screen and the live profile. CastAndReel is the shared cast, wait and reel
 * sequence, and Fight runs CatchingLogic alone with a fixed time step. Tests that call the logic
 * directly still call Trip or GameRun.Start first, for the profile and catalog they read.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Minigame;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>The fishing trip, and the rules it rests on.</summary>
	public class FishingTests
	{
		/// <summary>A new guest's first trip, its start popups closed: ready to cast at Lake Michigan.</summary>
		private static GameRun Trip()
		{
			// The guest login and 100 frames bring the game to its first trip; the assert fails
			// early if that scene did not load.
			GameRun run = GameRun.Start("click guestButton\nframes 100");
			run.ClosePopups();
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			return run;
		}

		/// <summary>
		/// This fetches the singleton on every access instead of caching it, so after a new run it
		/// follows the current manager.
		/// </summary>
		private static UserProfileManager Manager { get { return UserProfileManager.GetInstance(); } }

		/// <summary>
		/// Also read through on each access, so it always reflects the profile of the run in
		/// progress.
		/// </summary>
		private static UPProfile Profile { get { return Manager.GetProfile().Profile; } }

		private static UPBaseItem Give(string id)
		{
			// Looks the id up in the catalog and adds one of it to the inventory; callers cast the
			// returned item to the kind they asked for.
			return Manager.Inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem(id), 1);
		}

		/// <summary>Casts, waits for the bite and turns the reel until the result popup shows.</summary>
		private static string CastAndReel(GameRun run)
		{
			run.Input("click strikeButton");
			// Waits in 10-frame steps, up to 60 times, for a "reelKnob :" line on the described
			// screen, which marks the bite.
			for (int i = 0; i < 60 && !run.Screen().Contains("reelKnob :"); i++) run.Input("frames 10");
			// Each click turns the reel until the knob leaves the screen; both loops stop after 60
			// rounds, so a stuck trip returns its screen to the caller's assert instead of
			// hanging.
			for (int i = 0; i < 60 && run.Screen().Contains("reelKnob :"); i++) run.Input("click reelKnob");
			return run.Screen();
		}

		[Fact]
		public void FirstTripCastsReelsAndKeepsSellsReleases()
		{
			GameRun run = Trip();
			Assert.Contains("strikeButton : iGUIButton \"Cast\"", run.Screen());
			// Read before the cast so the stamina the cast costs can be checked.
			float stamina = Profile.Stamina.Current;
			Assert.Contains("fishResultKeepButton", CastAndReel(run));
			Assert.True(Profile.Stamina.Current < stamina);
			run.Input("click fishResultKeepButton");
			// Keeping stores the fish, so the bag holds exactly one.
			Assert.Single(Profile.Fishes.Objects);

			int coins = Profile.Coins;
			Assert.Contains("fishResultSellButton", CastAndReel(run));
			run.Input("click fishResultSellButton");
			// Selling pays coins and does not add to the bag.
			Assert.True(Profile.Coins > coins);

			int experience = Profile.Experience;
			Assert.Contains("fishResultReleaseButton", CastAndReel(run));
			run.Input("click fishResultReleaseButton");
			Assert.True(Profile.Experience > experience);
			// Release pays experience only; the bag still holds just the kept fish.
			Assert.Single(Profile.Fishes.Objects);
			// After the last result popup the trip is back at the cast button.
			Assert.Contains("\"Cast\"", run.Screen());
		}

		/// <summary>The catch screen and the inventory give a fish's weight in lbs, as the standings do.</summary>
		[Fact]
		public void CatchAndInventoryGiveTheWeightInLbs()
		{
			GameRun run = Trip();
			// The pattern needs digits on both sides of the decimal point and the unit; an empty
			// match means the catch screen showed no such weight.
			string weight = Regex.Match(CastAndReel(run), "Weight: \\d+\\.\\d+ lbs").Value;
			Assert.NotEmpty(weight);
			// Keeps the fish and opens the inventory's fish tab, where the same weight text must
			// appear.
			run.Input("click fishResultKeepButton\nclick toolsInventoryButton\nclick inventory Fish");
			Assert.Contains(weight, run.Screen());
		}

		[Fact]
		public void CastStopsOnMissingBaitAndLowStamina()
		{
			GameRun run = Trip();
			// With no bait equipped, the cast is refused with the no-bait alert and the cast
			// button stays.
			Manager.Inventory.UnequipItem(Profile.EquippedItems.Baits);
			run.Input("click strikeButton");
			Assert.Contains(Localization.Translate("IDS_FISHING_NO_BAIT"), run.Screen());
			Assert.Contains("\"Cast\"", run.Screen());

			// A second, separate run is used because the first one has no bait equipped any more.
			GameRun stamina = Trip();
			// Taking away 100 empties stamina; the screen then shows 0 of 10 with a countdown
			// whose first digits are asserted below.
			Manager.Resource.ChangeStamina(-100);
			stamina.Input("click strikeButton");
			Assert.Contains(Localization.Translate("IDS_OUT_OF_STAMINA"), stamina.Screen());
			Assert.DoesNotContain("\"Pull out\"", stamina.Screen());
			Assert.Contains("Stamina: 0/10 4:5", stamina.Screen());
			// Closes the alert and lets 9000 frames pass; the next cast reaches the pull-out
			// stage, so stamina came back in that time.
			stamina.Input("click warningButton1\nframes 9000\nclick strikeButton");
			Assert.Contains("\"Pull out\"", stamina.Screen());
		}

		[Fact]
		public void BeltSwitchesToTheNextBait()
		{
			GameRun run = Trip();
			// Buys corn so the belt holds two baits, with worms equipped first.
			run.Input("click toolsShopButton\nclick shop Baits\nclick action Corn\nclick shopCloseButton");
			Assert.Contains("fisheryBaitsLabel : iGUILabel \"Worms\"", run.Screen());
			run.Input("click fisheryBaitNextButton");
			Assert.Contains("fisheryBaitsLabel : iGUILabel \"Corn\"", run.Screen());
			// Stepping past the last bait wraps back to worms.
			run.Input("click fisheryBaitNextButton");
			Assert.Equal("inv.baits.worms", Profile.EquippedItems.Baits.BaseItemType.ID);
		}

		[Fact]
		public void ChumFromTheInventoryWorksInTheLocation()
		{
			GameRun run = Trip();
			run.Input("click toolsShopButton\nclick shop FishFood\nclick action Groundbait\nclick shopCloseButton");
			// Buys groundbait, then uses it from the consumables tab, which must start it at the
			// current location.
			run.Input("click toolsInventoryButton\nclick inventory Consumables\nclick action Groundbait\nclick Use\nclick inventoryCloseButton");
			Assert.Equal("inv.fishFood.groundbait", Manager.GetWorkingChumsForCurrentLocation().Single().FishFood.ID);
			Assert.Contains("featureNameLabel : iGUILabel \"Groundbait\"", run.Screen());
			// The timer is checked only up to its first seconds digit, just under thirty minutes,
			// since frames pass before the screen is read.
			Assert.Contains("featureTimerLabel : iGUILabel \"00:29:5", run.Screen());
		}

		[Fact]
		public void FishFinderShowsAndForcesTheNextCatch()
		{
			GameRun run = Trip();
			UPFishFinder finder = (UPFishFinder)Give("inv.fishFinder.sonar");
			// Equipping the sonar is enough; 100 frames let the trip screen show its feature.
			Manager.Inventory.EquipItem(finder);
			run.Input("frames 100");
			// The finder's description begins with the coming species' name and a comma; the group
			// captures that word.
			Match shown = Regex.Match(run.Screen(), "Fish finder\"\\s+featureDescriptionLabel : iGUILabel \"(\\w+), ");
			Assert.True(shown.Success);
			int charge = finder.Charge;
			Assert.Contains("fishResultNameLabel : iGUILabel \"" + shown.Groups[1].Value + "\"", CastAndReel(run));
			// The forced catch uses one charge of the finder.
			Assert.Equal(charge - 1, finder.Charge);
		}

		[Fact]
		public void HelpShinersStoreAndReturnFromTheTrip()
		{
			GameRun run = Trip();
			run.Input("click toolsHelpButton");
			Assert.Contains("tutorialSection1", run.Screen());
			// The money purchase fails in this host, and the shiners stay at 10.
			run.Input("click tutorialCloseButton\nclick moreCashButton\nclick product.money10\nframes 30");
			Assert.Contains("Purchase failed", run.Screen());
			Assert.Equal(10, Profile.Money);
			run.Input("click infoContinueButton\nclick toolsReturnButton\nframes 30");
			// Returning from the trip loads the home site and leaves the location state.
			Assert.Equal("management", Application.loadedLevelName);
			Assert.False(Manager.IsInLocation());
		}

		[Fact]
		public void TripMainMenuReturnsHelpsAndOpensTheShinersStore()
		{
			GameRun run = Trip();
			// Return in the trip's main menu only closes the menu: the trip goes on with the cast
			// button clickable.
			run.Input("click toolsMainMenuButton\nclick mainReturnButton");
			Assert.DoesNotContain("mainReturnButton", run.Screen());
			Assert.Contains("\"Cast\" [click]", run.Screen());
			run.Input("click toolsMainMenuButton\nclick mainBuyButton\nframes 30");
			// A single match means the store opened once, not stacked.
			Assert.Single(Regex.Matches(run.Screen(), "Shiners store"));
			// Help from the menu opens the tutorial and closes the menu as well.
			run.Input("click choiceCloseButton\nclick toolsMainMenuButton\nclick mainHelpButton");
			Assert.Contains("tutorialSection1", run.Screen());
			Assert.DoesNotContain("mainReturnButton", run.Screen());
		}

		[Fact]
		public void FlyingTextRisesAndRemovesItself()
		{
			GameRun run = Trip();
			// Both texts are parented to the fishing screen container taken from the scene's GUI
			// root.
			iGUI.iGUIContainer container = GameObject.Find("iGUI Root").GetComponent<iGUICode_01_LohNess>().fishingScreen;
			FlyingText2d.Create(container, new Vector2(100, 200), null, "+5 XP");
			FlyingText3d.Create(container, new Vector3(1, 2, 3), null, "+7 coins");
			Assert.Contains("+5 XP", run.Screen());
			Assert.Contains("+7 coins", run.Screen());
			// 100 frames are enough for both texts to finish rising and remove themselves.
			run.Input("frames 100");
			Assert.DoesNotContain("+5 XP", run.Screen());
			Assert.DoesNotContain("+7 coins", run.Screen());
		}

		[Fact]
		public void TournamentAgainstBotsEndsWithPlaceShown()
		{
			GameRun run = Trip();
			// The added experience raises the level; its popup is closed first, then the map
			// starts the cup.
			Manager.Resource.AddExperience(120);
			run.Input("click levelupCloseButton\nclick toolsReturnButton\nframes 30\nclick toolsMapButton\nclick map_tournament.michiganCup\nframes 30");
			// The run's output shows rivals being fetched from the server.
			Assert.Contains("GetRandomUserProfiles", run.Output);
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			Assert.Contains("tournamentLeftLabel : iGUILabel \"Time left: 04:5", run.Screen());
			// Four competitors are listed, the guest with nothing caught yet.
			Assert.Contains("4. Guest* 0.0 lbs", run.Screen());
			TournamentInstance tournament = MiniGameGUIDirector.LogicDirector.CurrentTournament;
			CastAndReel(run);
			run.Input("click fishResultKeepButton");
			// Keeping the fish adds to the player's points.
			Assert.True(tournament.Player.Points > 0);
			// 9000 frames run out the tournament clock, and the rivals score in that time too.
			run.Input("frames 9000");
			Assert.True(tournament.Standings.Count(c => !c.IsPlayer && c.Points > 0) > 0);
			string end = run.Screen();
			// PlayerPlace is zero-based, so the end screen shows it plus one, out of four.
			Assert.Contains("Your place: " + (tournament.PlayerPlace + 1) + " of 4", end);
			// Competed counts this one entry.
			Assert.Equal(1, Profile.Tournaments.GetObjectByIdentifier("tournament.michiganCup").Competed);
			run.Input("click levelupCloseButton\nclick tournamentEndOkButton\nframes 30");
			Assert.Equal("management", Application.loadedLevelName);
		}

		[Fact]
		public void LostConnectionOnTheTripRetriesPatiently()
		{
			GameRun run = Trip();
			CastAndReel(run);
			// The server goes unreachable just before the kept fish has to be saved.
			GameServer.Server.Shared.Settings.Reachable = false;
			string lost = run.Input("click fishResultKeepButton\nframes 300");
			// The trip stays playable while the connection is down.
			Assert.Contains("strikeButton : iGUIButton \"Cast\" [click]", run.Screen());
			GameServer.Server.Shared.Settings.Reachable = true;
			string back = run.Input("frames 600");
			Assert.Contains("OnLostConnection", lost);
			// No retry is made while the server is unreachable; once it is back, the request is
			// repeated and the connection reported.
			Assert.DoesNotContain("RepeatNetworkRequest", lost);
			Assert.Contains("RepeatNetworkRequest", back);
			Assert.Contains("OnSuccessfulConnection", back);
		}

		private static FishingLocationWrapper Michigan()
		{
			// Builds a new wrapper on each call.
			return new FishingLocationWrapper(CatalogManager.Shared.FishingLocationsManager.GetFishingLocation("location.lakeMichigan"));
		}

		private static FishSpecies Species(string id) { return CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(id); }

		/// <summary>A fight of at most a minute, the player's hand called each frame after the bite.</summary>
		private static CatchingLogic.FishingResult Fight(FishInstance fish, System.Action<CatchingLogic> hand)
		{
			// The fight uses the profile's equipped gear at the Michigan location; 1800 updates of
			// 1/30 make the one-minute cap.
			CatchingLogic logic = new CatchingLogic(fish, new InventoryWrapper(Profile.EquippedItems), Michigan());
			for (int i = 0; i < 1800 && logic.GameState != CatchingLogic.FishingState.Done; i++) {
				logic.Update(1f / 30f);
				// The hand acts only while the fish is on the line, not during the wait for the
				// bite.
				if (logic.GameState == CatchingLogic.FishingState.PlayingWithFish) hand(logic);
			}
			// If the cap runs out before Done, the result the logic holds at that point is
			// returned.
			return logic.GameResult;
		}

		[Fact]
		public void FightOutcomeFollowsTensionAndGear()
		{
			Trip();
			FishInstance perch = new FishInstance(Species("fish.perch"), 0.3f, 0.2f, false);
			float bite = CatchingLogic.CalculateBiteTimeForFishAndLocation(perch, Michigan(), null);
			// The asserted bite window runs from 3 + 2.4 = 5.4 to 7.4 for this perch, with no
			// chum.
			Assert.InRange(bite, 3f + 6f * 0.4f, 3f + 6f * 0.4f + 2f);
			Assert.Equal(CatchingLogic.FishingResult.FishCought, Fight(perch, l => l.RealTurned(60f)));
			Assert.Equal(CatchingLogic.FishingResult.FishLost, Fight(perch, l => l.IsLineReleased = true));
			Assert.Equal(CatchingLogic.FishingResult.FishRelesed, Fight(perch, l => l.FishReleasedByPlayer()));
			// A large carp, to test what gives way under a heavy fish.
			FishInstance carp = new FishInstance(Species("fish.carp"), 14f, 14f, false);
			// The starter rod (power 5) is weaker than the reel (6): it breaks first.
			Assert.Equal(CatchingLogic.FishingResult.RodIsBroken, Fight(carp, l => l.RealTurned(60f)));
			Manager.Inventory.EquipItem((UPRod)Give("inv.rod.spinningPro"));
			// With the pro rod, the line gives way instead of the rod.
			Assert.Equal(CatchingLogic.FishingResult.LineIsBroken, Fight(carp, l => l.RealTurned(60f)));
		}

		[Fact]
		public void WeightedChoiceFollowsBaitChumFinderAndLevel()
		{
			Trip();
			BaitWrapper worms = new BaitWrapper(Profile.EquippedItems.Baits);
			FishFood groundbait = (FishFood)CatalogManager.Shared.InventoryManager.GetItem("inv.fishFood.groundbait");
			// With worms and no chum or finder, perch weighs 200 against pike's 0.2.
			var weights = FishGenerationLogic.SpeciesWeights(Michigan(), worms, null, null);
			Assert.Equal(200f, weights[Species("fish.perch")], 3);
			Assert.Equal(0.2f, weights[Species("fish.pike")], 3);
			// Groundbait raises bream to 180 and leaves perch at 200.
			weights = FishGenerationLogic.SpeciesWeights(Michigan(), worms, new[] { groundbait }, null);
			Assert.Equal(180f, weights[Species("fish.bream")], 3);
			Assert.Equal(200f, weights[Species("fish.perch")], 3);

			UPFishFinder finder = (UPFishFinder)Give("inv.fishFinder.sonar");
			// 300 level-1 fish with worms: each within its species' weight range, strength between
			// half and all of its weight, and perch more than half of them.
			var levelOne = Enumerable.Range(0, 300).Select(i => FishGenerationLogic.GenerateFishToCatch(Michigan(), null, null, worms, null, null, 1, false)).ToList();
			Assert.All(levelOne, c => Assert.InRange(c.Weight, ((FishInstance)c).SpecieOfFish.XmlModel.WeightDistribution.MinWeight, ((FishInstance)c).SpecieOfFish.XmlModel.WeightDistribution.MaxWeight));
			Assert.All(levelOne, c => Assert.InRange(c.Strenght, c.Weight * 0.5f, c.Weight));
			Assert.True(levelOne.Count(c => ((FishInstance)c).SpecieOfFish == Species("fish.perch")) > levelOne.Count / 2);
			// At level 2, 100 draws must include at least one CrapInstance.
			Assert.Contains(Enumerable.Range(0, 100).Select(i => FishGenerationLogic.GenerateFishToCatch(Michigan(), null, null, worms, null, null, 2, false)), c => c is CrapInstance);
			// A finder aimed at pike makes each of 50 draws a pike.
			Assert.All(Enumerable.Range(0, 50).Select(i => FishGenerationLogic.GenerateFishToCatch(Michigan(), finder, Species("fish.pike"), worms, null, null, 2, false)),
				c => Assert.Same(Species("fish.pike"), ((FishInstance)c).SpecieOfFish));
			// With the last argument true, strength runs from 0.75 to 1.5 times the weight
			// instead.
			FishInstance strong = FishGenerationLogic.CreateFish(Species("fish.perch"), Michigan(), 1, true);
			Assert.InRange(strong.Strenght, strong.Weight * 0.75f, strong.Weight * 1.5f);
			// A finder with true gives a LootInstance; with neither, fewer than 5 of 100 draws
			// bring loot.
			Assert.IsType<LootInstance>(LootGenerationLogic.GenerateLootToCatch(Michigan(), finder, true));
			Assert.True(Enumerable.Range(0, 100).Count(i => LootGenerationLogic.GenerateLootToCatch(Michigan(), null, false) != null) < 5);
		}

		[Fact]
		public void PriceFollowsWeightRoeAndUniqueness()
		{
			GameRun.Start();
			FishSpecies perch = Species("fish.perch");
			float mean = MiscLogicHelper.GetSpecieMeanWeight(perch);
			// The asserted mean is 0.25 × 0.886227, about 0.2216.
			Assert.Equal(0.25f * 0.886227f, mean, 3);
			// At the mean weight the price is 10 and at double weight 20, so it scales with
			// weight; the true flag adds half, giving 15.
			Assert.Equal(10f, MiscLogicHelper.GetFishSellPrice(perch, mean, false), 3);
			Assert.Equal(20f, MiscLogicHelper.GetFishSellPrice(perch, 2 * mean, false), 3);
			Assert.Equal(15f, MiscLogicHelper.GetFishSellPrice(perch, mean, true), 3);
			FishInstance nessie = new FishInstance(Species("fish.nessie"), 500f, 500f, false);
			// A 500 nessie is priced at 1000 in shiners rather than coins.
			Assert.Equal(1000, nessie.Price);
			Assert.True(nessie.IsShinerPrice);
		}

		[Fact]
		public void StandingsRankByPointsAndThePlacePaysItsPrize()
		{
			Trip();
			Tournament cup = CatalogManager.Shared.TournamentsManager.GetTournament("tournament.michiganCup");
			// Two new profiles are the rivals; the tournament counts four competitors in all.
			UPProfile a = new UPUser("a").Profile, b = new UPUser("b").Profile;
			TournamentInstance tournament = new TournamentInstance(cup, new[] { a, b });
			CompetitorInstance[] all = tournament.Standings.Cast<CompetitorInstance>().ToArray();
			all.Single(c => c.Profile == a).Bag.AddFish(new FishInstance(Species("fish.carp"), 2f, 1f, false));
			// Both bags now weigh 2, so the rival and the player are tied.
			tournament.Player.Bag.AddFish(new FishInstance(Species("fish.bream"), 2f, 1f, false));
			// A tie goes to the rival.
			Assert.Equal(new[] { "a", "player", "b" }, tournament.Standings.Select(c => c.IsPlayer ? "player" : ((CompetitorInstance)c).Profile == a ? "a" : "b"));
			Assert.Equal(1, tournament.PlayerPlace);
			Assert.Equal(4, tournament.CompetitorsCount);
			// 2 + 0.5 gives the player 2.5 points and first place, index 0.
			tournament.Player.Bag.AddFish(new FishInstance(Species("fish.perch"), 0.5f, 0.3f, false));
			Assert.Equal(0, tournament.PlayerPlace);
			Assert.Equal(2.5f, tournament.Player.Points, 3);

			int coins = Profile.Coins, money = Profile.Money;
			// Place 3, the last of four, pays nothing; place 0 pays 300 coins and 2 shiners and
			// records a win with best place 0.
			Manager.Tournaments.FinishTournamentAtPlace(cup, 3);
			Assert.Equal(coins, Profile.Coins);
			Manager.Tournaments.FinishTournamentAtPlace(cup, 0);
			Assert.Equal(coins + 300, Profile.Coins);
			Assert.Equal(money + 2, Profile.Money);
			UPTournament state = Profile.Tournaments.GetObjectByIdentifier("tournament.michiganCup");
			Assert.Equal(1, state.Won);
			Assert.Equal(0, state.BestPlace);
		}

		/// <summary>A drag on the knob holds the running line and turns the reel by the angle swept around its centre.</summary>
		[Fact]
		public void DraggingTheKnobHoldsTheLineAndReelsIn()
		{
			GameRun run = Trip();
			run.Input("click strikeButton");
			for (int i = 0; i < 60 && !run.Screen().Contains("reelKnob :"); i++) run.Input("frames 10");
			run.Input("click reelReleaseButton");
			// The line is let run first; its length is read so the drag's effect on it can be
			// seen.
			float line = MiniGameGUIDirector.LogicDirector.LineLength;
			// From the knob's top edge to the height of its centre, a radius to the right: a quarter turn.
			int r = (int)(MiniGameGUIDirector.GUIContainer.reelKnob.Script.Knob().getAbsoluteRect().height / 2);
			string quarter = "drag reelKnob " + r + " " + -r;
			run.Input(quarter);
			Assert.Contains("reelAngleLabel : iGUILabel \"90\"", run.Screen());
			// Turning the reel shortens the line.
			Assert.True(MiniGameGUIDirector.LogicDirector.LineLength < line);
			// The same relative drag, repeated, turns a quarter each time until the fish is
			// landed.
			for (int i = 0; i < 60 && run.Screen().Contains("reelKnob :"); i++) run.Input(quarter);
			Assert.Contains("fishResultKeepButton", run.Screen());
		}

		/// <summary>A lake bundle that cannot be read sends the player to the login screen with its alert; a later trip loads.</summary>
		[Fact]
		public void TripWithAnUnreadableSceneBundleEndsAtLogin()
		{
			string bundle = System.IO.Path.Combine(Application.dataPath, "Resources", "_Bundles", "02_LakeMichigan.unity3d");
			// The bundle is moved aside only for the start; the finally puts it back even if the
			// start throws, so the retry below and later tests find it.
			System.IO.File.Move(bundle, bundle + ".away");
			GameRun run;
			try { run = GameRun.Start("click guestButton\nframes 100"); }
			finally { System.IO.File.Move(bundle + ".away", bundle); }
			Assert.Equal("Login", Application.loadedLevelName);
			// The scene load is tried once, not repeated.
			Assert.Single(Regex.Matches(run.Output, "Loading scene 02_LakeMichigan"));
			Assert.Contains(Localization.Translate("IDS_LOST_CONNECTION_ON_FISHING"), run.Screen());
			// After the alert, a second guest login loads the lake normally.
			run.Input("click warningButton1\nclick guestButton\nframes 100");
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
		}
	}
}
