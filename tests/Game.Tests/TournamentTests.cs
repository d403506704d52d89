/*
 * Plays global tournaments and friends' record competitions end to end through GameRun, against
 * the game server. Tests read the server's data back through run.Stored(), or reach into it and
 * into the game's objects by reflection. Details opens a tournament's details from the tools menu.
 * FishCasts plays casts until the count is reached or the game returns to management.
 * FriendWithRecords rewrites the server settings so that a friend's lake has a records building,
 * then restarts. The last test calls the reward, bag and place rules directly, without playing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.UserProfile;
using ZennoNix.Management;
using ZennoNix.Catalog;

namespace Game.Tests
{
	/// <summary>Record competitions and global tournaments.</summary>
	public class TournamentTests
	{
		private static UPProfile Profile { get { return UserProfileManager.GetInstance().GetProfile().Profile; } }

		/// <summary>A guest at home whose neighbour, the standard friend, has a records building on its small lake with one result.</summary>
		private static GameRun FriendWithRecords()
		{
			GameRun run = GameRun.Start();
			// One UTC time in round-trip format serves as the lake's buy time, the records' last
			// time and the result's time.
			string time = DateTime.UtcNow.ToString("o");
			// The settings describe one user, standard_friend, whose lake.small has a total-weight
			// competition building rec1 in slot 2 holding one record of 0.3 by Old Joe.
			File.WriteAllText(Server.SettingsPath, "{ 'Users': [ { 'user_id': 'standard_friend', 'profile': { 'profile_raw': { 'format_version': '1.3' }, 'name': 'Ranger Bob', 'level': 8, " +
				"'lakes': [ { 'lake': 'lake.small', 'buy_time': '" + time + "', 'buildings': [ { 'type': 'building.totalWeightCompetition', 'uid': 'rec1', 'slot': 2, 'records': { 'building_uid': 'rec1', " +
				"'last_time': '" + time + "', 'records': [ { 'user_id': 'someone', 'user_name': 'Old Joe', 'result': 0.3, 'time': '" + time + "' } ] } } ] } ] } } ] }");
			// The saved data from the first start is removed before Again, so the restarted server
			// starts from these settings.
			File.Delete(Path.Combine(run.Folder, "gameserver-data.json"));
			// Again restarts and logs in as guest, and ToHome goes on to the home site.
			return run.Again("click guestButton\nframes 100").ToHome();
		}

		/// <summary>Opens the global tournaments (accepting the policy the first time) and the details of the one listed at that button.</summary>
		private static void Details(GameRun run, int listButton)
		{
			run.Input("click toolsGlobalTournamentsButton\nframes 30");
			// The policy prompt shows only until it is accepted, so the screen is checked for it
			// rather than assuming it is there.
			if (run.Screen().Contains("Do you accept?")) run.Input("click warningButton1\nframes 30");
			// In the tests, button 1 lists Michigan Marathon and button 2 Michigan Pike Cup.
			run.Input("click warningButton" + listButton + "\nframes 30");
		}

		/// <summary>Casts (the server issues the fish), reels it in and closes what the catch shows, until the casts run out or the count is reached.</summary>
		private static string FishCasts(GameRun run, int count)
		{
			string screens = "";
			string[] closers = { "fishResultKeepButton", "levelupCloseButton", "questCompleteButton", "tournamentEndOkButton" };
			// The loop also stops once the run is back in management, where the game goes when a
			// session's casts are used up.
			for (int c = 0; c < count && Application.loadedLevelName != "management"; c++)
			{
				run.Input("click strikeButton");
				// Waits at most 600 frames for the reel knob, then clicks it at most 60 times
				// until it is gone.
				for (int i = 0; i < 60 && !run.Screen().Contains("reelKnob :"); i++) run.Input("frames 10");
				for (int i = 0; i < 60 && run.Screen().Contains("reelKnob :"); i++) run.Input("click reelKnob");
				// Up to four dialogs may follow a catch. Each round clicks the first closer in the
				// array that is shown as clickable, saving the screen first so callers can search
				// the dialogs' text, and stops when none is shown.
				for (int i = 0; i < 4; i++)
				{
					// Only lines ending in [click] count, so a passive button of the same name is
					// never clicked.
					string[] shown = run.Screen().Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith("[click]")).ToArray();
					string button = closers.FirstOrDefault(b => shown.Any(l => l.StartsWith(b + " :")));
					if (button == null) break;
					screens += run.Screen();
					run.Input("click " + button + "\nframes 30");
				}
			}
			return screens;
		}

		[Fact]
		public void JoiningAGlobalTournamentPaysTheFeeAndFishesTheServersCasts()
		{
			GameRun run = GameRun.Home();
			Details(run, 2);
			// Details accepted the policy on this first visit, and the flag stays set.
			Assert.True(PrefsManager.IsGTPolicyAccepted);
			Assert.Contains("warningTextLabel : iGUILabel \"Michigan Pike Cup", run.Screen());
			Assert.Contains("Location: Lake Michigan", run.Screen());
			run.Input("click warningButton1\nframes 60");
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			// Joining the Pike Cup costs 100 coins.
			Assert.Equal(GameRun.FirstDayCoins - 100, Profile.Coins);
			Assert.Contains("Casts left: 5", run.Screen());
			UserProfileInventoryManager inventory = UserProfileManager.GetInstance().Inventory;
			// A sonar is added and equipped in the middle of the tournament; within 5 frames the
			// game warns and takes it off again.
			inventory.EquipItem((UPFishFinder)inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem("inv.fishFinder.sonar"), 1));
			run.Input("frames 5");
			Assert.Contains("Fish finders are not allowed in global tournaments.", run.Screen());
			Assert.Null(Profile.EquippedItems.FishFinder);
			run.Input("click warningButton1");
			// Seven casts are asked for, but the session has 5, so FishCasts stops on the return
			// to management; the end dialog shows place 1 of 1.
			Assert.Contains("Your place: 1 of 1", FishCasts(run, 7));
			Assert.Equal("management", Application.loadedLevelName);
			// The server holds exactly one session, with no casts left and its catches recorded.
			TournamentSession session = run.Stored().TournamentSessions.Single();
			Assert.Equal(0, session.CastsLeft);
			Assert.NotEmpty(session.Caught);
		}

		[Fact]
		public void JoinWithoutTheFeeIsRefusedAndSecondJoinOffersTheActiveSession()
		{
			GameRun run = GameRun.Home();
			// Money goes from 10 to 1, below the marathon's fee, so the join is refused and no
			// session is made.
			UserProfileManager.GetInstance().Resource.ChangeMoney(-9);
			Details(run, 1);
			run.Input("click warningButton1\nframes 30");
			Assert.Contains("You do not have enough shiners.", run.Screen());
			run.Input("click warningButton2");
			Assert.Empty(run.Stored().TournamentSessions);
			Assert.Equal(1, Profile.Money);

			UserProfileManager.GetInstance().Resource.ChangeMoney(9);
			Details(run, 1);
			// With the money back at 10, warningButton2 on the details opens the tournament's
			// page, which appears as an OpenURL line in the output.
			Assert.Contains("OpenURL http://example.com/gt/marathon", run.Input("click warningButton2\nframes 10"));
			run.Input("click warningButton1\nframes 60");
			FishCasts(run, 1);
			// Leaving the lake after one cast leaves the marathon unfinished.
			run.Input("click toolsReturnButton\nframes 100");
			Assert.Equal("management", Application.loadedLevelName);
			Details(run, 2);
			// Trying to join the Pike Cup instead offers the unfinished marathon, and accepting it
			// returns to the lake with 9 casts left.
			run.Input("click warningButton1\nframes 30");
			Assert.Contains("unfinished casts in Michigan Marathon", run.Screen());
			run.Input("click warningButton1\nframes 60");
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			Assert.Contains("Casts left: 9", run.Screen());
			// Only the marathon's fee was paid: 10 − 2 = 8 shiners and no coins.
			Assert.Equal(8, Profile.Money);
			Assert.Equal(GameRun.FirstDayCoins, Profile.Coins);
		}

		[Fact]
		public void TournamentResultShowsTheStandingsAndPaysThePrizeOnce()
		{
			GameRun run = GameRun.Home();
			Details(run, 2);
			run.Input("click warningButton1\nframes 60");
			FishCasts(run, 7);
			// The balances are taken after play, so the prize is measured on its own.
			int coins = Profile.Coins, money = Profile.Money;
			// Moving the server clock 73 hours ahead ends the tournament, and the poll brings its
			// result.
			Server.Shared.Settings.ClockOffsetHours = 73;
			run.Poll();
			Assert.Contains("Michigan Pike Cup is over! Your place: 1. Your prize: 5000", run.Screen());
			run.Input("click warningButton1\nframes 10");
			// First place pays 5000 coins and 10 shiners.
			Assert.Equal(coins + 5000, Profile.Coins);
			Assert.Equal(money + 10, Profile.Money);
			// Accepting closes the server event, so the next poll shows no result and pays nothing
			// again.
			Assert.True(run.Stored().Events.Single(e => e.Type == Server.TournamentResultEventType).Closed);
			run.Poll();
			Assert.DoesNotContain("is over!", run.Screen());
			Assert.Equal(coins + 5000, Profile.Coins);
		}

		[Fact]
		public void LostServerDuringATournamentRetriesThenOffersToWaitOrLeave()
		{
			GameRun run = GameRun.Home();
			Details(run, 1);
			run.Input("click warningButton1\nframes 60");
			Server.Shared.Settings.Reachable = false;
			// With the server unreachable, a cast makes the game repeat its request, at least
			// twice within 100 frames.
			string retries = run.Input("click strikeButton\nframes 100");
			Assert.True(retries.Split('\n').Count(l => l.Contains("RepeatNetworkRequest")) >= 2);
			// Reflection reaches the director's emergency handler and sets its first-failure time
			// 31 seconds back, so the next frames behave as if the server had been gone that long
			// without waiting in real time.
			object handler = typeof(MiniGameLogicDirector).GetField("m_emergencyEventsHandler", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(UnityEngine.Object.FindObjectOfType<MiniGameLogicDirector>());
			handler.GetType().GetField("m_firstRequestFailTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, DateTime.Now.AddSeconds(-31));
			run.Input("frames 40");
			Assert.Contains("Wait for it to come back, or leave the tournament.", run.Screen());
			// warningButton2 leaves the tournament and returns to management.
			run.Input("click warningButton2\nframes 100");
			Assert.Equal("management", Application.loadedLevelName);
			// The server back: the cast asked on the trip reaches it, and the site goes on.
			Server.Shared.Settings.Reachable = true;
			Assert.Contains("OnSuccessfulConnection", run.Input("frames 200"));
			Assert.Equal("management", Application.loadedLevelName);
		}

		/// <summary>A session's points are its catches' weights with their fraction, as the standings show them.</summary>
		[Fact]
		public void GlobalPointsKeepTheirFractionInTheStandings()
		{
			GameRun run = GameRun.Home();
			// The server's data is reached by reflection, and every marathon fish is set to weigh
			// exactly 0.2, so the one cast gives 0.2 points.
			ServerData data = (ServerData)typeof(Server).GetField("m_data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server.Shared);
			data.Tournaments.Single(t => t.Name == "Michigan Marathon").Fishes.ForEach(f => f.MinWeight = f.MaxWeight = 0.2f);
			Details(run, 1);
			run.Input("click warningButton1\nframes 60");
			FishCasts(run, 1);
			run.Input("click toolsReturnButton\nframes 100");
			Details(run, 1);
			// warningButton3 on the details opens the standings.
			run.Input("click warningButton3");
			Assert.Contains("1. Guest - 0.2 lbs", run.Screen());
		}

		[Fact]
		public void RecordCompetitionOnAFriendsLakeSetsANewRecordAndTellsTheOwner()
		{
			GameRun run = FriendWithRecords();
			// Visits the friend and taps slot 2 of the small lake, where the records building
			// stands.
			run.Input("click friend_fb_standard_friend\nclick Visit\nframes 60\ntap Lake_lake.small/LakeSlot02");
			Assert.Contains("Records: 1. Old Joe 0.3", run.Screen());
			run.Input("click recordsCompeteButton\nframes 100");
			// Competing adds the guest, marked with a star, at 0.0 lbs below Old Joe's 0.3.
			Assert.Contains("1. Old Joe 0.3 lbs; 2. Guest* 0.0 lbs", run.Screen());
			// Casts one at a time, at most 8 times, until the guest's line leads the table.
			for (int i = 0; i < 8 && !run.Screen().Contains("\"1. Guest*"); i++) FishCasts(run, 1);
			// 5400 frames let the competition run out and its end dialog appear.
			run.Input("frames 5400");
			Assert.Contains("tournamentEndTitleLabel : iGUILabel \"A new record!\"", run.Screen());
			UPMyRecord mine = UserProfileManager.GetInstance().Records.GetMyRecord("standard_friend", "rec1");
			// Places count from zero here, so 0 is first place.
			Assert.Equal(0, mine.Place);
			// The new record leaves a single server event of type 9 addressed to the owner and
			// naming rec1, the same type the next test posts by hand.
			EventRecord told = run.Stored().Events.Single(e => e.Type == 9);
			Assert.Equal("standard_friend", told.ToUser);
			Assert.Equal("rec1", (string)told.Params["building_id"]);

			run.Input("click tournamentEndOkButton\nframes 100");
			UPUser owner = FriendVisitingManager.GetInstance().FriendUser;
			// Merging the owner's table with the player's own record puts the guest first and Old
			// Joe second.
			MergeRecordsTableWithMyRecordResult merged = UserProfileManager.GetInstance().Records.MergeRecordsTableWithMyRecord(owner, UserProfileRecordsManager.GetRecordsProperty(owner, "rec1"));
			Assert.Equal(0, merged.myNewPlace);
			Assert.Equal(new[] { "Guest", "Old Joe" }, merged.entries.Select(e => e.UserName).ToArray());
		}

		[Fact]
		public void OwnerGetsTheNewRecordAtTheNextPoll()
		{
			GameRun run = GameRun.Home();
			// The 1500 extra coins pay for the competition building bought in the shop and placed
			// on FieldSlot05.
			UserProfileManager.GetInstance().Resource.ChangeCoins(1500);
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action Total Weight Competition\nclick FieldSlot05\nframes 10");
			UPBuilding building = Profile.Field.Buildings.Objects.Single(b => b.RecordsProperty != null);
			// On the player's own building, Compete is shown but passive.
			Assert.Contains("recordsCompeteButton : iGUIButton \"Compete\" [passive]", run.Input("tap total_weight(Clone)\nshow\nclick choiceCloseButton"));
			// A type 9 event for the player's own building, carrying a visitor's 2.5, is posted
			// straight to the server; the next poll puts the visitor in the records and shows the
			// notice.
			Server.Shared.PostServerEvent(UserProfileManager.GetInstance().GetUserID(), 9, new Newtonsoft.Json.Linq.JObject { { "owner_id", UserProfileManager.GetInstance().GetUserID() },
				{ "building_id", building.UID }, { "user_id", "v1" }, { "user_name", "Visitor" }, { "weight", 2.5 }, { "time", DateTime.UtcNow.ToString(Server.TimeFormat) } });
			run.Poll();
			Assert.Equal("Visitor", building.RecordsProperty.Records.Objects.Single().UserName);
			Assert.Contains("Visitor has beaten your record!", run.Screen());
		}

		[Fact]
		public void RewardForARecordPlaceTheBagsPointsAndThePlaceForTheGlobalPrize()
		{
			GameRun run = GameRun.Home();
			RecordsUnlock.RecordPrize[] prizes = CatalogManager.Shared.BuildingManager.GetBuilding("building.totalWeightCompetition").GetAbility<RecordsUnlock>().Prizes;
			// Places count from zero, and only the first three have a prize; a result of 0 earns
			// nothing, and the prize for a place grows with the result, from 150 coins at 10 to
			// 400 at 99.
			Assert.Equal(150, UserProfileRecordsManager.GetRewardForPlace(prizes, 0, 10f).XmlModel.Coins);
			Assert.Equal(75, UserProfileRecordsManager.GetRewardForPlace(prizes, 1, 10f).XmlModel.Coins);
			Assert.Equal(38, UserProfileRecordsManager.GetRewardForPlace(prizes, 2, 10f).XmlModel.Coins);
			Assert.Null(UserProfileRecordsManager.GetRewardForPlace(prizes, 3, 10f));
			Assert.Null(UserProfileRecordsManager.GetRewardForPlace(prizes, 0, 0f));
			Assert.Equal(400, UserProfileRecordsManager.GetRewardForPlace(prizes, 0, 99f).XmlModel.Coins);

			var species = CatalogManager.Shared.FishSpeciesManager;
			// With 2 and pike, the bag scores 9 from pike of 4, 5 and 3 and ignores the perch;
			// with 0 and no species, it adds all four fish: 4 + 10 + 5 + 3 = 22.
			GlobalTornamentBag bag = new GlobalTornamentBag(2, species.GetFishSpecies("fish.pike"));
			GlobalTornamentBag all = new GlobalTornamentBag(0, null);
			foreach (var fish in new[] { Tuple.Create("fish.pike", 4f), Tuple.Create("fish.perch", 10f), Tuple.Create("fish.pike", 5f), Tuple.Create("fish.pike", 3f) })
			{
				bag.AddFish(species.GetFishSpecies(fish.Item1), fish.Item2);
				all.AddFish(species.GetFishSpecies(fish.Item1), fish.Item2);
			}
			Assert.Equal(9f, bag.Points);
			Assert.Equal(22f, all.Points);

			string me = UserProfileManager.GetInstance().GetUserID();
			// The competitors hold 10, the player's points and 5, and PlayerPlace is the player's
			// zero-based place by points: 20 is first, 7 second between 10 and 5, and 1 last.
			Func<float, Minigame.GlobalTornamentInstance> result = points => new Minigame.GlobalTornamentInstance("t", "", 0, 0, null, new[] {
				new GlobalTournamentCompetitor("a", "A", 10, false), new GlobalTournamentCompetitor(me, "Me", points, true), new GlobalTournamentCompetitor("b", "B", 5, false) }, null, false);
			Assert.Equal(0, result(20).PlayerPlace);
			Assert.Equal(1, result(7).PlayerPlace);
			Assert.Equal(2, result(1).PlayerPlace);
		}
	}
}
