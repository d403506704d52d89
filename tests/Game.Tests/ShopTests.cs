/*
 * Drives the shop and inventory screens through GameRun input scripts and checks both the screen
 * dump and the profile: coins, money, item amounts, equipped items and lake populations. Helpers
 * read the current profile afresh, pick one inventory stack by catalog id, read the labels of the
 * open action sheet, and set up a level-3 player with exactly 2500 coins. Prices are checked by
 * arithmetic on known starting values such as GameRun.FirstDayCoins, so a catalog price change
 * shows up as a wrong total. A click on iGUIButton closes an open sheet before the next action.
 */
using System.Linq;
using System.Text.RegularExpressions;
using iGUI;
using UnityEngine;
using Xunit;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>The shop and the inventory, and the lock, price and use rules they rest on.</summary>
	public class ShopTests
	{
		/// <summary>
		/// Both properties fetch the singleton on each access, so they follow a profile replaced
		/// during a test.
		/// </summary>
		private static UserProfileManager Manager { get { return UserProfileManager.GetInstance(); } }
		private static UPProfile Profile { get { return Manager.GetProfile().Profile; } }

		private static T Item<T>(string id) where T : UPBaseItem
		{
			// Single fails when no stack, or more than one stack, of that type carries the id, so
			// each call expects exactly one.
			return Profile.Items.Objects.OfType<T>().Single(i => i.BaseItemType.ID == id);
		}

		/// <summary>The player at level 3 with 2500 coins, for the Spinning Pro, through the profile's own code.</summary>
		private static GameRun RichHome()
		{
			GameRun run = GameRun.Home();
			// From level 1, 250 experience reaches level 3, as asserted below.
			Manager.Resource.AddExperience(250);
			// Adding the difference sets the balance to exactly 2500 whatever the start; from
			// 1000, for example, the change is +1500.
			Manager.Resource.ChangeCoins(2500 - Profile.Coins);
			// The frames let the level-up popups appear, then they are closed so later clicks
			// reach the tools.
			run.Input("frames 5");
			run.ClosePopups();
			Assert.Equal(3, Profile.Level);
			return run;
		}

		private static string Sheet(GameRun run)
		{
			// Joins the label texts of the last sheet FindObjectsOfType returns, separated by '|',
			// so a whole sheet compares as one string.
			return string.Join("|", Object.FindObjectsOfType<iGUISmartPrefab_ActionSheet>().Last().Elements.Select(e => e.label.text));
		}

		[Fact]
		public void ShopSellsBaitsAndFishStockForCoins()
		{
			GameRun run = GameRun.Home();
			// The worms sheet lists the species the bait is best for and used for.
			run.Input("click toolsShopButton\nclick shop Baits\nclick item Worms");
			Assert.Equal("Best for:|Perch|Used for:|Bream", Sheet(run));
			// iGUIButton first closes the worms sheet. Corn costs 80 and a perch stock 100, as the
			// two-stock total in the sell test confirms.
			run.Input("click iGUIButton\nclick action Corn\nclick shop FishStocks\nclick action Perch");
			Assert.Equal(GameRun.FirstDayCoins - 80 - 100, Profile.Coins);
			// The corn purchase adds a stack of 20.
			Assert.Equal(20, Item<UPBaits>("inv.baits.corn").Amount);
			Assert.Equal(1, Profile.FishStocks.Objects.Single(s => s.Identifier == "fish.perch").Count);
			// The shop's coins label shows the same total as the profile.
			Assert.Contains("resCoinsLabel : iGUILabel \"Coins: " + (GameRun.FirstDayCoins - 180) + "\"", run.Screen());
			run.Input("click shopCloseButton\nclick toolsInventoryButton\nclick inventory Baits");
			Assert.Contains("itemNameLabel : iGUILabel \"Corn\"", run.Screen());
		}

		[Fact]
		public void LockedItemsShowReasonsInOrderAndGetMoreLeadsToResources()
		{
			GameRun run = GameRun.Home();
			run.Input("click toolsShopButton");
			// A locked cell shows its first reason in place of a price. At level 1 the Spinning
			// Pro needs level 3.
			Assert.Contains("action Spinning Pro : iGUIButton \"Level 3\"", run.Screen());
			run.Input("click action Spinning Pro");
			// Reasons are listed in order: money first, followed by its Get coins button, then
			// level.
			Assert.Equal("Not enough money|Get coins|Requires level 3", Sheet(run));
			run.Input("click Get coins");
			// Get coins switches the shop to Resources and spends nothing.
			Assert.Equal(iGUISmartPrefab_ShopPopup.Category.Resources, Object.FindObjectOfType<iGUISmartPrefab_ShopPopup>().CurrentCategory);
			Assert.Equal(GameRun.FirstDayCoins, Profile.Coins);

			// Two unmet terms: the first by type, and an ellipsis; an owned property item is locked before anything else.
			run.Input("click shop Transport");
			// The Boat has two unmet terms, so only the first is shown, followed by '...'.
			Assert.Contains("action Boat : iGUIButton \"Level 5...\"", run.Screen());
			// Sun Cream is bought for 100, and its cell then reads Owned.
			run.Input("click shop Support\nclick action Sun Cream");
			Assert.Contains("action Sun Cream : iGUIButton \"Owned\"", run.Screen());
			// Tapping an owned item only shows the owned message and charges nothing more.
			run.Input("click action Sun Cream");
			Assert.Equal("You already own this item.", Sheet(run));
			Assert.Equal(GameRun.FirstDayCoins - 100, Profile.Coins);

			// A sponsor's lock names the sponsor in words (a tap beside the open sheet closes it first).
			run.Input("click iGUIButton\nclick shop FishFinders\nclick action Sonar Fish Finder");
			// The sponsor lock puts the sponsor's name on the cell, and the sheet states it in a
			// sentence.
			Assert.Contains("action Sonar Fish Finder : iGUIButton \"Tackle Co.\"", run.Screen());
			Assert.Equal("Requires the sponsor Tackle Co.", Sheet(run));
		}

		[Fact]
		public void InventoryEquipsTheNewRodAndUnequipsTheFishFinder()
		{
			GameRun run = RichHome();
			// The Spinning Pro costs 1500 of the 2500, leaving 1000.
			run.Input("click toolsShopButton\nclick action Spinning Pro\nclick shopCloseButton\nclick toolsInventoryButton\nclick action Spinning Pro");
			Assert.Equal(2500 - 1500, Profile.Coins);
			// Sell offers half the price, 750. The rod is whole, so there is no fix line.
			Assert.Equal("Equip|Sell +750 Coins", Sheet(run));
			run.Input("click Equip");
			Assert.Same(Item<UPRod>("inv.rod.spinningPro"), Profile.EquippedItems.Rod);
			run.Input("click action Spinning Pro");
			// Once the rod is equipped, its Equip button stays passive.
			Assert.Contains("Equip : iGUIButton \"Equip\" [passive]", run.Screen());

			// The fish finder goes straight into the inventory without a purchase, so the coins
			// stay at 1000.
			Manager.Inventory.AddItem(CatalogManager.Shared.InventoryManager.GetItem("inv.fishFinder.sonar"), 1);
			run.Input("click iGUIButton\nclick action Sonar Fish Finder\nclick Equip");
			Assert.NotNull(Profile.EquippedItems.FishFinder);
			// Equip and then Unequip on the same item fill and then empty the FishFinder slot.
			run.Input("click action Sonar Fish Finder\nclick Unequip");
			Assert.Null(Profile.EquippedItems.FishFinder);
		}

		[Fact]
		public void BrokenItemIsFixedForAQuarterOfItsPrice()
		{
			GameRun run = RichHome();
			run.Input("click toolsShopButton\nclick action Spinning Pro\nclick shopCloseButton");
			UPRod rod = Item<UPRod>("inv.rod.spinningPro");
			// BreakItem marks the rod broken without going through the UI.
			Manager.Inventory.BreakItem(rod);
			run.Input("click toolsInventoryButton\nclick action Spinning Pro");
			// The fix costs a quarter of 1500, which is 375, and is listed first. A broken rod
			// cannot be equipped, so Equip is passive.
			Assert.Equal("Fix 375 Coins|Equip|Sell +750 Coins", Sheet(run));
			Assert.Contains("Equip : iGUIButton \"Equip\" [passive]", run.Screen());
			run.Input("click Fix");
			Assert.False(rod.Broken);
			// 1000 after buying the rod, minus 375 for the fix, leaves 625.
			Assert.Equal(1000 - 375, Profile.Coins);

			// Too poor to fix: the fix is disabled and a get-more button follows it.
			Manager.Inventory.BreakItem(rod);
			// Subtracting the balance from itself leaves zero coins.
			Manager.Resource.ChangeCoins(-Profile.Coins);
			run.Input("click action Spinning Pro");
			// Get coins is inserted right after the fix it would pay for, and the fix itself turns
			// passive.
			Assert.Equal("Fix 375 Coins|Get coins|Equip|Sell +750 Coins", Sheet(run));
			Assert.Contains("Fix : iGUIButton \"Fix 375 Coins\" [passive]", run.Screen());
		}

		[Fact]
		public void FoodIsEatenOnlyWhenEnergyIsNotFull()
		{
			GameRun run = GameRun.Home();
			// At full energy the sandwich cannot be eaten, so Use is passive.
			run.Input("click toolsShopButton\nclick shop Food\nclick action Sandwich\nclick shopCloseButton\nclick toolsInventoryButton\nclick inventory Consumables\nclick action Sandwich");
			Assert.Contains("Use : iGUIButton \"Use\" [passive]", run.Screen());
			// From 10, -6 leaves 4. Eating the one sandwich brings energy to 9 and removes it from
			// the inventory.
			Manager.Resource.ChangeEnergy(-6);
			run.Input("click iGUIButton\nclick action Sandwich\nclick Use");
			Assert.Equal(9, Manager.Resource.GetCurrentEnergy());
			Assert.Empty(Profile.Items.Objects.OfType<UPFood>());
		}

		[Fact]
		public void OneFishAndAllOfAFishStockAreSold()
		{
			GameRun run = GameRun.Home();
			FishSpecies perch = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.perch");
			// A 2 kg perch is added straight to the inventory; true means it fit.
			Assert.True(Manager.AddFishToInventory(new UPFish(perch) { Weight = 2f }));
			// Two perch stocks at 100 each cost 200.
			run.Input("click toolsShopButton\nclick shop FishStocks\nclick action Perch\nclick action Perch\nclick shopCloseButton");
			Assert.Equal(GameRun.FirstDayCoins - 200, Profile.Coins);
			run.Input("click toolsInventoryButton\nclick inventory Fish\nclick action Perch\nclick Sell");
			Assert.Empty(Profile.Fishes.Objects);
			// The 2 kg perch sells for 90.
			Assert.Equal(GameRun.FirstDayCoins - 200 + 90, Profile.Coins);
			run.Input("click inventory FishStocks\nclick action Perch");
			// The stock sells at 10 a unit: one for 10, or both for 20.
			Assert.Equal("Sell one +10 Coins|Sell all +20 Coins|Use", Sheet(run));
			run.Input("click Sell all");
			Assert.Empty(Profile.FishStocks.Objects);
			// FirstDayCoins - 200 + 90 + 20 is written here as - 110 + 20.
			Assert.Equal(GameRun.FirstDayCoins - 110 + 20, Profile.Coins);
		}

		/// <summary>With no drink owned, the stamina "+" opens the shop on a page with the drinks.</summary>
		[Fact]
		public void StaminaPlusOpensTheShopOnTheDrinks()
		{
			GameRun run = GameRun.Home();
			run.Input("click moreStaminaButton");
			Assert.Contains("itemNameLabel : iGUILabel \"Tea\"", run.Screen());
		}

		/// <summary>A kept fish sells from the inventory for the price of the catch screen.</summary>
		[Fact]
		public void KeptFishSellsForThePriceTheCatchScreenShowed()
		{
			GameRun run = GameRun.Start("click guestButton\nframes 100");
			run.ClosePopups();
			run.Input("click strikeButton");
			// Waits up to 60 rounds of 10 frames for a bite to show the reel knob, then clicks it
			// up to 60 times until it goes away.
			for (int i = 0; i < 60 && !run.Screen().Contains("reelKnob :"); i++) run.Input("frames 10");
			for (int i = 0; i < 60 && run.Screen().Contains("reelKnob :"); i++) run.Input("click reelKnob");
			// Captures the one-word species name and the price from the catch result screen.
			Match shown = Regex.Match(run.Screen(), "fishResultNameLabel : iGUILabel \"(\\w+)\"[\\s\\S]*Price: (\\d+) coins");
			run.Input("click fishResultKeepButton\nclick toolsInventoryButton\nclick inventory Fish\nclick action " + shown.Groups[1].Value);
			// The inventory Sell line must quote that same price.
			Assert.Contains("Sell +" + shown.Groups[2].Value + " Coins", Sheet(run));
		}

		[Fact]
		public void UseOnAFishOpensTheLakeThatTakesItAndAStockCannotBeUsed()
		{
			GameRun run = GameRun.Home();
			FishSpecies perch = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.perch");
			Assert.True(Manager.AddFishToInventory(new UPFish(perch) { Weight = 0.3f }));
			// Builds a Breeding Pond in slot 8 and buys a perch stock while the player owns no
			// lake.
			run.Input("click toolsShopButton\nclick shop Buildings\nclick action Breeding Pond\nclick FieldSlot08\nclick questCompleteButton\n"
				+ "click toolsShopButton\nclick shop FishStocks\nclick action Perch\nclick shopCloseButton\n"
				+ "click toolsInventoryButton\nclick inventory Fish\nclick action Perch");
			// With no lake yet, Use on the fish is passive.
			Assert.Contains("Use : iGUIButton \"Use\" [passive]", run.Screen());
			run.Input("click iGUIButton\nclick inventory FishStocks\nclick action Perch");
			// Use on a fish stock is passive as well.
			Assert.Contains("Use : iGUIButton \"Use\" [passive]", run.Screen());
			// Buys the small lake, then tries Use on the fish again.
			run.Input("click iGUIButton\nclick inventoryCloseButton\ntap Lake_lake.small\nclick lakeBuyButton\nclick infoCloseButton\nclick choiceCloseButton\n"
				+ "click toolsInventoryButton\nclick inventory Fish\nclick action Perch\nclick Use");
			// This time Use closes the inventory and opens the lake's choice for adding fish.
			Assert.DoesNotContain("inventoryCloseButton", run.Screen());
			run.Input("click lakeAdd_fish.perch");
			Assert.Empty(Profile.Fishes.Objects);
			// The fish leaves the inventory and becomes the lake's only population, of perch.
			Assert.Equal(perch, Profile.Lakes.Objects.Single().FishPopulation.Objects.Single().Species);
		}

		[Fact]
		public void RecordsTabShowsEachSpeciesCaught()
		{
			GameRun run = GameRun.Home();
			FishSpecies perch = CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.perch");
			FishingLocation michigan = CatalogManager.Shared.FishingLocationsManager.GetFishingLocation("location.lakeMichigan");
			// Two perch catches, of 0.4 and 0.3 kg, are recorded at the same location.
			Manager.AddFishCoughtToStatistics(perch, 0.4f, false, false, michigan, null, null, null, null, null);
			Manager.AddFishCoughtToStatistics(perch, 0.3f, false, false, michigan, null, null, null, null, null);
			// Querying the pike record must not create a pike row.
			Manager.GetMaxWeightCoughtForSpecie(CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.pike"));
			run.Input("click toolsInventoryButton\nclick inventory Records");
			// Only the screen text from the inventory list onward is searched.
			string records = run.Screen().Substring(run.Screen().IndexOf("inventoryItems"));
			Assert.Single(Regex.Matches(records, "itemNameLabel"));
			Assert.Contains("itemNameLabel : iGUILabel \"Perch\"", records);
			// The heavier weight, 0.40, is shown, and Pack size counts both catches. Record rows
			// carry no action button.
			Assert.Contains("0.40", records);
			Assert.Contains("Pack size: 2", records);
			Assert.DoesNotContain("action Perch", records);
		}

		[Fact]
		public void FishingUsesTheBaitsAndFishFoodBoughtThere()
		{
			GameRun run = GameRun.Start("click guestButton\nframes 100");
			run.ClosePopups();
			// Buys corn and groundbait, uses the groundbait and equips the corn, all before the
			// first cast.
			run.Input("click toolsShopButton\nclick shop Baits\nclick action Corn\nclick shop FishFood\nclick action Groundbait\nclick shopCloseButton\n"
				+ "click toolsInventoryButton\nclick inventory Consumables\nclick action Groundbait\nclick Use\n"
				+ "click inventory Baits\nclick action Corn\nclick Equip\nclick inventoryCloseButton");
			Assert.Same(Item<UPBaits>("inv.baits.corn"), Profile.EquippedItems.Baits);
			// Using groundbait consumes it, and the fishing screen then names it as an active
			// feature.
			Assert.Empty(Profile.Items.Objects.OfType<UPFishFood>());
			Assert.Contains("featureNameLabel : iGUILabel \"Groundbait\"", run.Screen());
			Assert.Contains("fisheryBaitsLabel : iGUILabel \"Corn\"", run.Screen());
			run.Input("click strikeButton\nframes 30");
			// After a strike and 30 frames, the strike button reads Pull out.
			Assert.Contains("strikeButton : iGUIButton \"Pull out\"", run.Screen());
		}

		[Fact]
		public void SellAndFixPricesAndWhatUseDoesPerKind()
		{
			GameRun run = GameRun.Home();
			UserProfileInventoryManager inventory = Manager.Inventory;
			InventoryManager catalog = CatalogManager.Shared.InventoryManager;
			int price;
			Currency currency;
			// Baits are priced per pack of Number: worms 50 coins for 20, half back per piece, rounded down.
			UPBaits worms = Item<UPBaits>("inv.baits.worms");
			inventory.GetSellPrice(worms, 1, out price, out currency);
			Assert.Equal(1, price);
			inventory.GetSellPrice(worms, 20, out price, out currency);
			Assert.Equal(25, price);
			// Worms are priced in coins, so they also sell for coins.
			Assert.Equal(Currency.Coins, currency);
			// Shiner-priced items sell and fix in shiners; the fix price rounds up.
			inventory.AddItem(catalog.GetItem("inv.fishFinder.sonar"), 1);
			UPBaseItem sonar = Profile.Items.Objects.Single(i => i is UPFishFinder);
			inventory.GetFixPrice(sonar, out price, out currency);
			Assert.Equal(2, price);
			Assert.Equal(Currency.Money, currency);
			inventory.SellItem(sonar);
			// Selling adds the finder's shiner price of 2 to the starting 10.
			Assert.Equal(10 + 2, Profile.Money);

			// Drink restores stamina; fish food can't be used off a fishing location.
			inventory.BuyItem(catalog.GetItem("inv.drink.tea"), 1);
			inventory.BuyItem(catalog.GetItem("inv.fishFood.groundbait"), 1);
			// After losing 7 stamina, the tea brings stamina to 8.
			Manager.Resource.ChangeStamina(-7);
			inventory.UseItem(Item<UPDrink>("inv.drink.tea"));
			Assert.Equal(8, Manager.Resource.GetCurrentStamina());
			// At home, groundbait's Use is passive because there is no fishing location.
			run.Input("click toolsInventoryButton\nclick inventory Consumables\nclick action Groundbait");
			Assert.Contains("Use : iGUIButton \"Use\" [passive]", run.Screen());
		}
	}
}
