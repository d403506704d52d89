/*
 * Tests for promotions, the what's-new pages, cross-promotion rewards and the daily lottery. Most
 * tests log in through Login, which fixes the Facebook user, creates the lottery manager and runs
 * a long frame count before the checks. Promo builds promotion events from JSON alone, so the
 * country and platform filters are checked without a server. Streaks are moved by shifting the
 * profile's LastVisited back and running frames.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;

namespace Game.Tests
{
	/// <summary>Promotions, what's new, cross-promotion rewards and the daily lottery.</summary>
	public class PromoTests
	{
		private static UPUser User { get { return UserProfileManager.GetInstance().GetProfile(); } }

		/// <summary>A first start (Facebook's user is Anna, of Canada); the lottery's manager sits in the scene as the other login-time managers do; then a login.</summary>
		private static GameRun Login(string button)
		{
			// Set before Start, so the Facebook button logs in as this user, whose profile country
			// is Canada.
			Facebook.FB.SetUser("100001");
			GameRun run = GameRun.Start();
			// Created before the login click, so the lottery popup can appear during login.
			LotteryManager.GetInstance();
			run.Input("click " + button + "\nframes 100");
			return run;
		}

		private static UPPromoEvent Promo(string json)
		{
			// Wraps the given params in a full event with type 12, the number LoginTests posts for
			// its promo event, plus a fixed id and time.
			return new UPPromoEvent(JsonConvert.DeserializeObject<JMEvent>("{\"id\":\"p\",\"type\":12,\"time\":\"2026-01-01T00:00:00.000Z\",\"params\":" + json + "}"));
		}

		[Fact]
		public void PromotionForThePlayersCountryShowsAndDetailsOpensItsLink()
		{
			GameRun run = Login("facebookButton");
			run.ClosePopups("promoDetailsButton");
			Assert.Contains("promoTitleLabel : iGUILabel \"Spring sale\"", run.Screen());
			Assert.Contains("OpenURL http://example.com/spring", run.Input("click promoDetailsButton"));
			// The other promotion is not shown; it is logged as skipped.
			Assert.Contains("skipped: promo.euro_cup", run.Output);
			// After a restart, the promotion is shown again.
			run.Again("frames 100");
			run.ClosePopups("promoDetailsButton");
			Assert.Contains("promoTitleLabel : iGUILabel \"Spring sale\"", run.Screen());
		}

		[Fact]
		public void WhatsNewShowsOnceAfterAnUpdate()
		{
			GameRun run = Login("guestButton");
			run.ClosePopups("whatsNewCloseButton");
			Assert.Contains("Global tournaments: compete with the whole world.", run.Screen());
			run.Input("click whatsNewCloseButton\nframes 20");
			Assert.Contains("Daily lottery: come back every day for a prize.", run.Screen());
			run.Input("click whatsNewCloseButton\nframes 20");
			// The current version is stored only after both pages are closed.
			Assert.Equal(AppVersion.SharedInstance.FullRevisionVersion, PlayerPrefs.GetString("lastAppVersion"));
			run.Again("frames 100");
			// At the next start the version matches the stored one, so the what's-new pages are
			// neither fetched nor shown.
			Assert.DoesNotContain("GetWhatsNew success", run.Output);
			Assert.DoesNotContain("whatsNewCloseButton", run.Screen());
		}

		[Fact]
		public void CrossPromotionRewardShowsAtThePollAndPaysItsShinersOnce()
		{
			GameRun run = Login("guestButton");
			run.ClosePopups();
			int money = User.Profile.Money;
			string id = Server.Shared.PostServerEvent(User.UserId, 15, new JObject { { "shinersReward", 7 }, { "appName", "Other Game" }, { "appIconUrl", "http://example.com/icon.png" } });
			run.Poll();
			Assert.Contains("Other Game", run.Screen());
			run.Input("click infoContinueButton\nframes 20");
			// The 7 shiners go to Money, and the event is closed.
			Assert.Equal(money + 7, User.Profile.Money);
			ServerData stored = run.Stored();
			Assert.True(stored.Events.Single(e => e.Id == id).Closed);
			// A second Poll pays nothing more and shows no popup.
			run.Poll();
			Assert.Equal(money + 7, User.Profile.Money);
			Assert.DoesNotContain("infoContinueButton", run.Screen());
		}

		[Fact]
		public void NextDayInARowPaysTheLotteryPrizeAndSharesItOnFacebook()
		{
			GameRun run = Login("facebookButton");
			Assert.Contains("prizeLabel : iGUILabel \"50 coins\"", run.Screen());
			// The reminder is set for 10:00 on the day after now minus four hours. At 02:00 that
			// is later the same day; at 14:00 it is the next day.
			Assert.Contains("ScheduleNotification(" + DateTime.Now.AddHours(-4).Date.AddDays(1).ToString("yyyy-MM-dd") + " 10:00:00", run.Output);
			run.ClosePopups();
			int coins = User.Profile.Coins;
			// Moving the last visit back one day makes this a second day in a row; the 100-coin
			// prize is paid during the frames.
			User.Profile.LastVisited = User.Profile.LastVisited.AddDays(-1);
			run.Input("frames 20");
			Assert.Equal(2, User.Profile.VisitedDaysInRow);
			Assert.Contains("prizeLabel : iGUILabel \"100 coins\"", run.Screen());
			Assert.Equal(coins + 100, User.Profile.Coins);
			Assert.Contains("[facebook] feed post", run.Input("click lotteryShareButton\nframes 20"));
			Assert.DoesNotContain("lotteryShareButton", run.Screen());
		}

		[Fact]
		public void LotteryTestSceneOpensThePopupForASixDayStreak()
		{
			// The test scene opens the popup for a six-day streak: 50 coins and a single digit
			// image.
			GameRun run = GameRun.Start("scene LotteryTest\nclick Popup");
			Assert.Contains("prizeLabel : iGUILabel \"50 coins\"", run.Screen());
			Assert.Contains("imageDigit1", run.Screen());
			Assert.DoesNotContain("imageDigit2", run.Screen());
		}

		[Fact]
		public void PromotionFiltersMatchWholeCountryEntriesAndPlatformsExactly()
		{
			// Country entries are split on commas, trimmed, and matched regardless of case, so "
			// canada" matches Canada. A null country fails a country list.
			UPPromoEvent some = Promo("{\"action_enabled\":true,\"action_country\":\"United States, canada\",\"action_not_platform\":\"ios\"}");
			Assert.True(some.IsCountryFiltersFittedBy("Canada"));
			Assert.False(some.IsCountryFiltersFittedBy("Germany"));
			Assert.False(some.IsCountryFiltersFittedBy(null));
			Assert.True(some.IsPlatformFiltersFittedBy(RuntimePlatform.Android));
			Assert.False(some.IsPlatformFiltersFittedBy(RuntimePlatform.IPhonePlayer));
			UPPromoEvent notGermany = Promo("{\"action_enabled\":true,\"action_not_country\":\"germany\",\"action_platform\":\"ios\"}");
			Assert.False(notGermany.IsCountryFiltersFittedBy("Germany"));
			// An empty country passes a filter that only excludes countries.
			Assert.True(notGermany.IsCountryFiltersFittedBy(""));
			Assert.False(notGermany.IsPlatformFiltersFittedBy(RuntimePlatform.Android));
			// whole entries only: "us" does not name Russia
			Assert.False(Promo("{\"action_enabled\":true,\"action_country\":\"us\"}").IsCountryFiltersFittedBy("Russia"));
			// Empty entries match no country.
			Assert.False(Promo("{\"action_enabled\":true,\"action_country\":\"us,,\"}").IsCountryFiltersFittedBy("Germany"));
			// With no filters at all, the promotion counts as the default action.
			Assert.True(Promo("{\"action_enabled\":true}").IsDefaultAction);
		}

		[Fact]
		public void VersionDaysInRowAndPrizeForADay()
		{
			GameRun run = Login("guestButton");
			// An older stored version makes the app count as newly updated, until
			// WriteCurrentVersion stores the current one.
			PlayerPrefs.SetString("lastAppVersion", "1.3.0.100");
			Assert.True(AppVersion.SharedInstance.IsNewAppVersion());
			AppVersion.SharedInstance.WriteCurrentVersion();
			Assert.False(AppVersion.SharedInstance.IsNewAppVersion());

			Assert.Equal(1, User.Profile.VisitedDaysInRow);
			run.Input("frames 5");
			// More frames on the same day leave the streak unchanged.
			Assert.Equal(1, User.Profile.VisitedDaysInRow);
			User.Profile.LastVisited = User.Profile.LastVisited.AddDays(-1);
			run.Input("frames 5");
			Assert.Equal(2, User.Profile.VisitedDaysInRow);
			// A two-day gap resets the streak to 1.
			User.Profile.LastVisited = User.Profile.LastVisited.AddDays(-2);
			run.Input("frames 5");
			Assert.Equal(1, User.Profile.VisitedDaysInRow);

			LotteryPrizesManager prizes = CatalogManager.Shared.LotteryPrizesManager;
			// With five lottery days, a six-day streak pays the same 50 coins the first day shows,
			// and a ten-day streak yields two prizes.
			Assert.Equal(5, prizes.LotteryDaysCount);
			Assert.Equal(100, prizes.GetLotteryPrizeForDaysInRow(2).Single().Reward.XmlModel.Coins);
			Assert.Equal(2, prizes.GetLotteryPrizeForDaysInRow(10).Count);
			Assert.Equal(50, prizes.GetLotteryPrizeForDaysInRow(6).Single().Reward.XmlModel.Coins);
		}
	}
}
