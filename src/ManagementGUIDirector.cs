/*
 * Drives the site's GUI over the management screen. Every dialog passes through an
 * ActiveOnlyDialogDisplayImpl built on the screen's main container. The main menu, shop and
 * inventory controllers are kept for the director's life, while popups and choice windows are
 * built anew on each call. The world map, lake and records screens are choice windows whose
 * choices call into the profile managers. Each choice then either launches the minigame or
 * rebuilds its window through a refresh closure. Paid choices read the profile's balance at click
 * time and pay only when it covers the price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iGUI;
using log4net;
using Minigame;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Common;
using ZennoNix.Management;
using ZennoNix.UserProfile;

/// <summary>
/// The site's GUI: the management screen with its panels, the dialogs it opens over it (main menu,
/// shop, inventory, level-up, rate-me, records), the world map and the lake screen.
/// </summary>
public class ManagementGUIDirector : IDialogDisplay
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(ManagementGUIDirector));

	/// <summary>
	/// The IDialogDisplay members below forward to this object, so it is created before the
	/// controllers that receive this director.
	/// </summary>
	private readonly ActiveOnlyDialogDisplayImpl m_dialogDisplayImpl;
	/// <summary>
	/// Readonly controllers, unlike the PopupController and WindowController instances that the
	/// Show methods create on each call.
	/// </summary>
	private readonly CachedWindowController<iGUISmartPrefab_MainMenuPopup> m_mainMenu;
	private readonly CachedWindowController<iGUISmartPrefab_ShopPopup> m_shop;
	private readonly CachedWindowController<iGUISmartPrefab_InventoryPopup> m_inventory;

	public ManagementGUIDirector(iGUISmartPrefab_ManagementScreen managementScreen)
	{
		ManagementScreen = managementScreen;
		m_dialogDisplayImpl = new ActiveOnlyDialogDisplayImpl(managementScreen.MainContainer);
		Messages = new MessagesGUIContainer(this);
		m_mainMenu = new CachedWindowController<iGUISmartPrefab_MainMenuPopup>(this);
		m_shop = new CachedWindowController<iGUISmartPrefab_ShopPopup>(this);
		m_inventory = new CachedWindowController<iGUISmartPrefab_InventoryPopup>(this);
		// Subscribed once here, because the inventory controller lives as long as the director.
		m_inventory.Dialog.UseFishClicked += ShowLakeToAddFish;
	}

	public iGUISmartPrefab_ManagementScreen ManagementScreen { get; private set; }

	public MessagesGUIContainer Messages { get; private set; }

	#region IDialogDisplay

	public void ShowWindow(IDialog windowToShow) { m_dialogDisplayImpl.ShowWindow(windowToShow); }

	public void ShowPopup(IDialog dialogToShow) { m_dialogDisplayImpl.ShowPopup(dialogToShow); }

	public void ShowAlert(IDialog dialogToShow) { m_dialogDisplayImpl.ShowAlert(dialogToShow); }

	public void HideDialog(IDialog dialogToHide) { m_dialogDisplayImpl.HideDialog(dialogToHide); }

	public iGUIContainer GetContainerToDisplay() { return m_dialogDisplayImpl.GetContainerToDisplay(); }

	#endregion

	public IDialog GetActiveDialog() { return m_dialogDisplayImpl.GetActiveDialog(); }

	public void SetGeneralMode() { ManagementScreen.SetGeneralMode(); }

	/// <summary>
	/// DialogDisplay is assigned again before every show, and the shown dialog is returned for the
	/// caller to set up.
	/// </summary>
	public iGUISmartPrefab_MainMenuPopup ShowMainMenu()
	{
		m_mainMenu.Dialog.DialogDisplay = this;
		m_mainMenu.Show();
		return m_mainMenu.Dialog;
	}

	public void HideMainMenu() { m_mainMenu.Hide(); }

	public iGUISmartPrefab_ShopPopup ShowShop(iGUISmartPrefab_ShopPopup.Category[] categories)
	{
		// The categories are set before Show, so the shop opens with them.
		m_shop.Dialog.SetCategories(categories);
		m_shop.Show();
		return m_shop.Dialog;
	}

	public void HideShop() { m_shop.Hide(); }

	public iGUISmartPrefab_InventoryPopup ShowInventory()
	{
		// The inventory gets the same Messages container that the director's own alerts use.
		m_inventory.Dialog.messagesGUI = Messages;
		m_inventory.Show();
		return m_inventory.Dialog;
	}

	/// <summary>Use on an inventory fish: the inventory closes and the lake screen of the owned lake that can take it opens.</summary>
	private void ShowLakeToAddFish(UPFish fish)
	{
		UPLake lake = GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.GetLakeToAddFish(fish.Species);
		m_inventory.Hide();
		// First throws if no MOLake in the scene has the chosen lake's description.
		ShowLakeManagementScreen(UnityHelper.FindObjects<MOLake>().First(x => x.LakeInfo == lake.LakeDescription));
	}

	/// <summary>
	/// Each call builds a new popup; the controller itself is returned, whereas ShowRate returns
	/// only its dialog.
	/// </summary>
	public PopupController<iGUISmartPrefab_LevelupPopup> ShowLevelUpScreen()
	{
		var popup = new PopupController<iGUISmartPrefab_LevelupPopup>(this);
		popup.Show();
		return popup;
	}

	public iGUISmartPrefab_RatePopup ShowRate()
	{
		var popup = new PopupController<iGUISmartPrefab_RatePopup>(this);
		popup.Show();
		return popup.Dialog;
	}

	/// <summary>Continue shares the completed collection; the cross closes the popup.</summary>
	public void ShowFishCollectionCompletePopup(FishSpeciesCollection collection, Action<PopupController<iGUISmartPrefab_InformationPopup>> share)
	{
		ShowSharePopup(Localization.Translate("IDS_FISH_COLLECTION_COMPLETE_TITLE"),
			Localization.Translate("IDS_FISH_COLLECTION_COMPLETE", Localization.TryTranslate(collection.XmlModel.Title)), share);
	}

	public void ShowLakeWasBoughtPopup(Lake lake, Action<PopupController<iGUISmartPrefab_InformationPopup>> share)
	{
		ShowSharePopup(Localization.Translate("IDS_LAKE_BOUGHT_TITLE"), Localization.Translate("IDS_LAKE_BOUGHT", Localization.TryTranslate(lake.XmlModel.Name)), share);
	}

	/// <summary>
	/// The popup is shown before its title, text and button label are set, and share receives the
	/// controller itself.
	/// </summary>
	private void ShowSharePopup(string title, string text, Action<PopupController<iGUISmartPrefab_InformationPopup>> share)
	{
		var popup = new PopupController<iGUISmartPrefab_InformationPopup>(this);
		popup.Show();
		popup.Dialog.SetTitle(title);
		popup.Dialog.SetDescription(text);
		popup.Dialog.SetButtonLable(Localization.Translate("IDS_SHARE"));
		// Every Continue click calls share with the same popup controller.
		popup.Dialog.ContinueButtonClicked += delegate { share(popup); };
	}

	/// <summary>
	/// Common builder for the world map, lake and records screens: a new choice window, shown and
	/// titled, to which callers then add choices.
	/// </summary>
	private WindowController<iGUISmartPrefab_ChoicePopup> ShowChoiceWindow(string title, string text)
	{
		var window = new WindowController<iGUISmartPrefab_ChoicePopup>(this);
		window.Show();
		window.Dialog.SetContent(title, text);
		return window;
	}

	/// <summary>
	/// The world map: every fishing location, and the tournaments with their lock state. Choosing one
	/// launches the minigame there.
	/// </summary>
	public void ShowWorldMap()
	{
		GameEventsManager.SharedInstance.OnWorldMapOpened();
		// Only a title; the body stays empty because the choices carry the content.
		var window = ShowChoiceWindow(Localization.Translate("IDS_WORLD_MAP_TITLE"), string.Empty);
		foreach (FishingLocation location in CatalogManager.Shared.FishingLocationsManager.GetAllFishingLocations()) {
			// Copied for the delegate, so each choice launches its own location.
			FishingLocation chosen = location;
			// Choice names are "map_" plus the catalog id, and every location choice is passed
			// true.
			window.Dialog.AddChoice("map_" + location.XmlModel.id, Localization.TryTranslate(location.XmlModel.Name), true, delegate {
				window.Hide();
				Launch(new MiniGameParams { Location = chosen });
			});
		}
		// The profile is read once for all the tournament unlock checks below.
		UPProfile profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		foreach (Tournament tournament in CatalogManager.Shared.TournamentsManager.GetAllTournaments()) {
			Tournament chosen = tournament;
			// Locked tournaments stay on the map, with the locked text and false passed to
			// AddChoice.
			bool unlocked = IsUnlocked(tournament.UnlockConditions, profile);
			string text = Localization.Translate(unlocked ? "IDS_WORLD_MAP_TOURNAMENT" : "IDS_WORLD_MAP_TOURNAMENT_LOCKED",
				Localization.TryTranslate(tournament.XmlModel.Name), MiscLogicHelper.GetTournamentVictoryConditionText(tournament));
			window.Dialog.AddChoice("map_" + tournament.XmlModel.id, text, unlocked, delegate {
				window.Hide();
				// A tournament launches at its own fishing location, with the tournament set in
				// the params.
				Launch(new MiniGameParams { Location = chosen.FishingLocation, Tournament = chosen });
			});
		}
	}

	/// <summary>
	/// Having no variants counts as unlocked; otherwise one passing variant is enough. For example,
	/// two variants where only the second holds gives true.
	/// </summary>
	private static bool IsUnlocked(UnlockConditionVariants conditions, UPProfile profile)
	{
		if (conditions == null || conditions.ConditionVariants == null || conditions.ConditionVariants.Length == 0) {
			return true;
		}
		return UnlockConditionChecker.CheckUnlockCondition(conditions, profile).Any(result => result.Result);
	}

	private static void Launch(MiniGameParams gameParams)
	{
		// SceneName comes from the location, so callers fill in only the other params. Launch then
		// logs, reports the travel and loads the minigame scene.
		gameParams.SceneName = gameParams.Location.XmlModel.Scene;
		LOG.Info("Travel to " + gameParams.Location.XmlModel.id);
		GameEventsManager.SharedInstance.OnUserWasTravelledToFishingLocation(gameParams.Location);
		SceneLoader.LaunchMiniGame(gameParams);
	}

	public void ShowLakeManagementScreen(MOLake lake) { ShowLake(lake, false); }

	public void ShowLakeVisitorScreen(MOLake lake) { ShowLake(lake, true); }

	/// <summary>
	/// The lake screen: buy the lake; then its fish, with the actions each allows (add a caught fish,
	/// buy one, breed, remove, cancel, speed up) and their prices; a visitor only looks.
	/// </summary>
	private void ShowLake(MOLake lakeObject, bool visitor)
	{
		UserProfileManager manager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
		UserProfileLakesManager lakes = manager.Lakes;
		Lake lakeInfo = lakeObject.LakeInfo;
		// A visitor sees the lake object's own state, while the owner's state is looked up in the
		// profile. In both cases, null means the lake is not owned.
		UPLake lake = visitor ? lakeObject.LakeState : lakes.GetLakeState(lakeInfo);
		string lakeName = Localization.TryTranslate(lakeInfo.XmlModel.Name);
		var window = ShowChoiceWindow(lakeName, string.Empty);
		// refresh closes this window and rebuilds the screen from the current state; every change
		// below calls it afterwards.
		Action refresh = delegate { window.Hide(); ShowLake(lakeObject, visitor); };
		if (lake == null) {
			int price;
			Currency currency;
			lakes.GetLakeBuyPrice(lakeInfo, out price, out currency);
			window.Dialog.SetContent(lakeName, Localization.Translate("IDS_LAKE_NOT_OWNED"));
			// An unowned lake offers only a buy choice, and only to the owner; a visitor sees just
			// the not-owned text.
			if (!visitor) {
				AddPaid(window, "lakeBuyButton", Localization.Translate("IDS_LAKE_BUY", Price(price, currency)), price, currency,
					delegate { lakes.BuyLake(lakeInfo); refresh(); });
			}
			return;
		}
		// The body lists each population's species, amount and state, joined with "; ".
		window.Dialog.SetContent(lakeName, string.Join("; ", lake.FishPopulation.Objects.Select(population => Localization.Translate("IDS_LAKE_POPULATION",
			Localization.TryTranslate(population.Species.XmlModel.Name), population.Amount, population.State)).ToArray()));
		if (visitor) {
			return;
		}
		foreach (UPFishPopulation population in lake.FishPopulation.Objects) {
			AddPopulationChoices(window, lakes, population, refresh);
		}
		// Each unrestricted species of the lake without a population is offered: adding when the
		// inventory holds one, and buying in every case.
		foreach (var entry in lakeInfo.FishSpecies.Where(x => !x.XmlModel.Restricted)) {
			FishSpecies species = entry.FishSpecies;
			if (UserProfileLakesManager.GetLakeFishPopulation(lake, species) != null) continue;
			string name = Localization.TryTranslate(species.XmlModel.Name);
			if (manager.Inventory.HaveFishInInventory(species)) {
				window.Dialog.AddChoice("lakeAdd_" + species.XmlModel.id, Localization.Translate("IDS_LAKE_ADD_FISH", name), lakes.IsFishAddingUnlocked(),
					delegate { lakes.AddFishToLake(lake, species); refresh(); });
			}
			var cost = species.XmlModel.BuyingPrice.Cost;
			// The price is in shiners (Money) whenever the money cost is positive, and in coins
			// otherwise. For example, Money 0 and Coins 50 gives a price of 50 coins.
			bool inShiners = cost.Money > 0;
			int amount = inShiners ? cost.Money : cost.Coins;
			AddPaid(window, "lakeBuy_" + species.XmlModel.id, Localization.Translate("IDS_LAKE_BUY_FISH", name, Price(amount, inShiners ? Currency.Money : Currency.Coins)),
				amount, inShiners ? Currency.Money : Currency.Coins, delegate { lakes.BuyFishToLake(lake, species); refresh(); });
		}
		if (!lakes.IsFishAddingUnlocked()) {
			// Index 0 requires GetLockReasonsForAdding to return at least one reason while adding
			// is locked.
			window.Dialog.AddChoice("lakeLocked", lakes.GetLockReasonsForAdding()[0].LongDescription, false, delegate { });
		}
	}

	private void AddPopulationChoices(WindowController<iGUISmartPrefab_ChoicePopup> window, UserProfileLakesManager lakes, UPFishPopulation population, Action refresh)
	{
		string id = population.Species.XmlModel.id;
		string name = Localization.TryTranslate(population.Species.XmlModel.Name);
		int amount;
		Currency currency;
		// The choices follow the state. Idle allows breeding and removing, while breeding or
		// removing allows speeding up or cancelling. A state not listed here adds no choice.
		switch (population.State) {
			case UPFishPopulation.FP_STATE.Idle:
				// Breeding is offered only when the amount is neither none nor abundant; removing
				// is offered whenever the amount is not none.
				if (population.Amount != ZennoNix.Catalog.XMLModel.FishSpeciesAmount.abundant && population.Amount != ZennoNix.Catalog.XMLModel.FishSpeciesAmount.none) {
					lakes.GetCostToBreed(population, out amount, out currency);
					AddPaid(window, "lakeBreed_" + id, Localization.Translate("IDS_LAKE_BREED", name, Price(amount, currency)), amount, currency,
						delegate { lakes.StartBreeding(population); refresh(); }, lakes.IsFishBreedingUnlocked());
				}
				if (population.Amount != ZennoNix.Catalog.XMLModel.FishSpeciesAmount.none) {
					lakes.GetCostToRemove(population, out amount, out currency);
					AddPaid(window, "lakeRemove_" + id, Localization.Translate("IDS_LAKE_REMOVE", name, Price(amount, currency)), amount, currency,
						delegate { lakes.StartRemoving(population); refresh(); }, lakes.IsFishRemovingUnlocked());
				}
				break;
			case UPFishPopulation.FP_STATE.Breeding:
				lakes.GetCostToFinishBreeding(population, out amount, out currency);
				// The speedup text shows the time left and the price to finish. Breeding and
				// removing share the "lakeSpeedup_" name, since a population is in only one state.
				AddPaid(window, "lakeSpeedup_" + id, Localization.Translate("IDS_LAKE_SPEEDUP", name, TimeLeft(lakes.GetTimeToBreed(population)), Price(amount, currency)),
					amount, currency, delegate { lakes.SpeedupBreeding(population); refresh(); });
				// Cancelling is free and always passed true.
				window.Dialog.AddChoice("lakeCancel_" + id, Localization.Translate("IDS_LAKE_CANCEL", name), true, delegate { lakes.CancelBreeding(population); refresh(); });
				break;
			case UPFishPopulation.FP_STATE.Removing:
				lakes.GetCostToFinishRemoving(population, out amount, out currency);
				AddPaid(window, "lakeSpeedup_" + id, Localization.Translate("IDS_LAKE_SPEEDUP", name, TimeLeft(lakes.GetTimeToRemove(population)), Price(amount, currency)),
					amount, currency, delegate { lakes.SpeedupRemoving(population); refresh(); });
				window.Dialog.AddChoice("lakeCancel_" + id, Localization.Translate("IDS_LAKE_CANCEL", name), true, delegate { lakes.CancelRemoving(population); refresh(); });
				break;
		}
	}

	/// <summary>A paid choice: without the funds it says so instead of paying.</summary>
	private void AddPaid(WindowController<iGUISmartPrefab_ChoicePopup> window, string name, string text, int amount, Currency currency, Action pay, bool unlocked = true)
	{
		// The balance is read when the choice is clicked, not when the window is built.
		window.Dialog.AddChoice(name, text, unlocked, delegate {
			UPProfile profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
			// Money is the shiners currency; any other currency is checked against coins.
			int have = currency == Currency.Money ? profile.Money : profile.Coins;
			// For example, 40 coins against a price of 50 shows the no-money alert, and pay is not
			// called.
			if (have < amount) {
				Messages.ShowAlert(Localization.Translate("IDS_UNLOCK_CONDITION_NO_MONEY"));
			} else {
				pay();
			}
		});
	}

	private static string Price(int amount, Currency currency)
	{
		// Any currency other than Money is priced with the coins text.
		return Localization.Translate(currency == Currency.Money ? "IDS_PRICE_SHINERS" : "IDS_PRICE_COINS", amount);
	}

	private static string TimeLeft(TimeSpan? left)
	{
		// A null or negative time shows 0:00:00. Hours are total hours and do not wrap at a day,
		// so 1 day, 2 h, 5 min, 9 s gives 26:05:09.
		TimeSpan time = left.HasValue && left.Value > TimeSpan.Zero ? left.Value : TimeSpan.Zero;
		return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// A records building: its table and the prize for first place; compete starts a record competition
	/// on the fishing location made for it, against the table.
	/// </summary>
	public void ShowRecords(MOBuilding building, RecordsBuildingFeature feature)
	{
		UserProfileManager manager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
		// While visiting, the table and the competition belong to the friend; otherwise they
		// belong to the player.
		bool visiting = FriendVisitingManager.GetInstance().IsVisiting;
		UPUser owner = visiting ? FriendVisitingManager.GetInstance().FriendUser : manager.GetProfile();
		UPRecord[] records = feature.RecordsState.Records.Objects;
		// Rows are numbered from 1 in stored order, with the result to one decimal, as in "1. name
		// 12.5".
		string table = string.Join("; ", records.Select((r, i) => string.Format("{0}. {1} {2:F1}", i + 1, r.UserName, r.Result)).ToArray());
		var window = ShowChoiceWindow(Localization.TryTranslate(building.BuildingInfo.XmlModel.Name),
			Localization.Translate("IDS_RECORDS_TABLE", MiscLogicHelper.GetRecordCompetitionVictoryConditionText(feature.RecordsInfo.Term), table));
		// Records are set only by visitors, on a lake's building (UserProfileRecordsManager.GenerateFishingLocationForCompetition).
		window.Dialog.AddChoice("recordsCompeteButton", Localization.Translate("IDS_RECORDS_COMPETE"), visiting && building.SlotObject is MOLakeBuildingSlot, delegate {
			window.Hide();
			MOLakeBuildingSlot lakeSlot = building.SlotObject as MOLakeBuildingSlot;
			var gameParams = new MiniGameParams();
			// Without a lake slot or its lake, the generator receives a null lake state.
			gameParams.Location = manager.Records.GenerateFishingLocationForCompetition(building.BuildingState, lakeSlot != null && lakeSlot.Lake != null ? lakeSlot.Lake.LakeState : null);
			// The table's owner owns the competition. The standings come from the current records,
			// each with its index, and the run lasts CompetitionDurationSeconds.
			gameParams.Competition = new Competition {
				competitionOwnerId = owner.UserId,
				competitionOwnerName = owner.Profile.Name,
				recordsBuildingUID = building.BuildingState.UID,
				competitionTerm = feature.RecordsInfo.Term,
				competitionDurationSeconds = CompetitionDurationSeconds,
				standings = records.Select((r, i) => new RecordEntry(owner.UserId, building.BuildingState.UID, r, i)).ToArray(),
				prizes = feature.RecordsInfo.Prizes,
			};
			Launch(gameParams);
		});
	}

	/// <summary>
	/// The length of a record competition: 180 seconds, or three minutes.
	/// </summary>
	public const float CompetitionDurationSeconds = 180f;
}
