/*
 * Tests the shiners store against the local game server and GoogleIAB, whose next purchase answer
 * a test sets before clicking. Each test starts at the home site, where the guest has 10 shiners,
 * and opens the store through the "+" button. Profile reads the live in-game profile, while
 * StoredMoney reads the copy the server keeps, so a test can check that a credit reached both.
 * Tests also check that GoogleIAB is left holding no purchase.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Prime31;
using Xunit;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>Buying shiners for money and the free video, and the purchase check they rest on.</summary>
	public class StoreTests
	{
		/// <summary>
		/// The profile is fetched through the manager on every read, so it reflects credits and
		/// rollbacks made after the test began.
		/// </summary>
		private static UPProfile Profile { get { return UserProfileManager.GetInstance().GetProfile().Profile; } }

		/// <summary>The home site with the store opened from the shiners "+".</summary>
		private static GameRun Store()
		{
			GameRun run = GameRun.Home();
			run.Input("click moreCashButton\nframes 20");
			return run;
		}

		private static int StoredMoney(GameRun run)
		{
			// Reads the money field of the server's stored profile for the current user, not the
			// in-game copy.
			return (int)run.StoredProfile(UserProfileManager.GetInstance().GetProfile().UserId)["money"];
		}

		[Fact]
		public void StoreListsProductsWithPricesAndAnUnpaidPurchaseCreditsNothing()
		{
			GameRun run = Store();
			Assert.Contains("product.money10 : iGUIButton \"10 Shiners - 1.99 USD\" [click]", run.Screen());
			Assert.Contains("product.money50 : iGUIButton \"50 Shiners - 7.99 USD\" [click]", run.Screen());
			// With no success answer set, the purchase ends in "Purchase failed", and money stays
			// at 10 both in the game and on the server.
			run.Input("click product.money10\nframes 20");
			Assert.Contains("infoTitleLabel : iGUILabel \"Purchase failed\"", run.Screen());
			Assert.Equal(10, Profile.Money);
			Assert.Equal(10, StoredMoney(run));
			Assert.Empty(GoogleIAB.GetPurchases());
		}

		[Fact]
		public void StoreSaysOfflineWhenTheServerIsUnreachable()
		{
			GameRun run = GameRun.Home();
			// The server is made unreachable and a coin change is made before the store opens; the
			// store then shows the offline text in place of its product list.
			GameServer.Server.Shared.Settings.Reachable = false;
			UserProfileManager.GetInstance().Resource.ChangeCoins(1);
			run.Input("frames 5\nclick moreCashButton\nframes 20");
			Assert.Contains(ZennoNix.Localization.Translate("IDS_BUY4MONEY_INTERNET_OFFLINE"), run.Screen());
			Assert.DoesNotContain("product.money10", run.Screen());
		}

		[Fact]
		public void FreeVideoOfferPaysThreeShinersThoughNoVideoIsShown()
		{
			GameRun run = Store();
			// The offer credits 3 shiners within 5 frames: 10 + 3 = 13.
			run.Input("click freeVideoOffer\nframes 5");
			Assert.Equal(13, Profile.Money);
		}

		[Fact]
		public void PaidPurchaseIsCreditedOnlyAfterTheServerReadBackAgrees()
		{
			GameRun run = Store();
			// Succeeded lets the next purchase go through; the click is made directly on the host
			// so the loop below can step one frame at a time.
			GoogleIAB.NextPurchaseAnswer = GoogleIABAnswer.Succeeded;
			Assert.True(iGUI.iGUIHost.Click("product.money50"));
			// The server's copy first disagrees: the credit is rolled back and applied again.
			bool disagreed = false;
			// At most 300 frames are run, and the loop stops once the server copy has been altered
			// and the money has come back to 60.
			for (int i = 0; i < 300 && !(disagreed && Profile.Money == 60); i++)
			{
				string output = run.Input("frames 1");
				// When the game starts reading the profile back, the server's copy is set to 10
				// shiners, so the read-back disagrees with the credited 60.
				if (!disagreed && output.Contains("GetProfileFromServerRoutine -"))
				{
					string path = Path.Combine(run.Folder, "gameserver-data.json");
					JObject data = JObject.Parse(File.ReadAllText(path));
					JToken user = data["Users"][UserProfileManager.GetInstance().GetProfile().UserId];
					// Each user record keeps its profile as a JSON string, so it is parsed,
					// changed and written back as a string.
					JObject profile = JObject.Parse((string)user["Profile"]);
					profile["money"] = 10;
					user["Profile"] = profile.ToString();
					File.WriteAllText(path, data.ToString());
					// Restarting from the edited file makes the server serve the altered money.
					GameServer.Server.Restart(path, GameServer.Server.Shared.Settings);
					disagreed = true;
				}
			}
			run.Input("frames 20");
			// The mismatch is logged, yet the end state holds: 10 + 50 = 60 in the game and on the
			// server, 50 counted as bought, and the success dialog shown.
			Assert.Contains("money amount is different", run.Output);
			Assert.Equal(60, Profile.Money);
			Assert.Equal(60, StoredMoney(run));
			Assert.Equal(50, Profile.ShinersBought);
			Assert.Contains("infoDescriptionLabel : iGUILabel \"You have got 50 shiners and 0 coins.\"", run.Screen());
			Assert.Empty(GoogleIAB.GetPurchases());
		}

		[Fact]
		public void PendingPurchaseIsCreditedAtTheNextCheck()
		{
			GameRun run = Store();
			// A Pending answer leaves the purchase open: the store shows the pending text and
			// credits nothing yet.
			GoogleIAB.NextPurchaseAnswer = GoogleIABAnswer.Pending;
			run.Input("click product.money10\nframes 10");
			Assert.Contains(ZennoNix.Localization.Translate("IDS_BUY4MONEY_PENDING_TRANSACTION"), run.Screen());
			Assert.Equal(10, Profile.Money);
			// warningButton1 runs the next check, which credits the purchase: 10 + 10 = 20.
			run.Input("click warningButton1\nframes 60");
			Assert.Equal(20, Profile.Money);
			Assert.Contains("infoTitleLabel : iGUILabel \"Thank you!\"", run.Screen());
			Assert.Empty(GoogleIAB.GetPurchases());
		}
	}
}
