/*
 * Bridges the fishing scene's logic director and its GUI through static state. Setting
 * GUIContainer subscribes the panels' events. Those delegates read LogicDirector when they fire,
 * so clicks reach whichever director is set at that moment. The director's OnEnterState callbacks
 * switch panels and set s_fighting, and the per-frame Redraw reads s_fighting to decide whether to
 * drive the reel. Result and tournament dialogs call back into the director from their buttons.
 * OnDestroy unsubscribes the global level-up event and clears every static, after which Redraw
 * does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using log4net;
using Minigame;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Common;
using ZennoNix.UserProfile;

/// <summary>
/// The fishing screen's GUI: switches its panels with the logic director's states, redraws bars,
/// resources, chums and the fish finder each frame, turns the player's clicks into the director's
/// commands, and shows the results, alerts and the end of tournaments.
/// </summary>
public static class MiniGameGUIDirector
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(MiniGameGUIDirector));

	/// <summary>
	/// Bait is handled by the default branch of OnCastWithIncompleteSet, as is any other value.
	/// </summary>
	public enum OnCastWithIncompleteSetReason { Rod, Reel, Bait }

	/// <summary>With auto-reel on, the reel turns by itself at this speed while the tension is safe.</summary>
	public const float AutoReelDegreesPerSecond = 720f;
	/// <summary>
	/// Auto-reel turns only while the tension is below this share of the safe maximum; with a safe
	/// maximum of 10 it stops at 9.
	/// </summary>
	public const float AutoReelSafeShare = 0.9f;

	private static FishingGUIContainer s_guiContainer;
	/// <summary>
	/// Created on the first fish-finder change and tied to the current container's screen.
	/// </summary>
	private static SmartPrefab<iGUISmartPrefab_LocationFeatureObject> s_sonar;
	/// <summary>
	/// Set only by the state callbacks; Redraw drives and redraws the reel knob only while it is
	/// true.
	/// </summary>
	private static bool s_fighting;

	public static MiniGameLogicDirector LogicDirector { get; set; }

	public static MessagesGUIContainer MessagesContainer { get; set; }

	/// <summary>Set once per scene by the logic director, which is set before; the panels' clicks are wired here.</summary>
	public static FishingGUIContainer GUIContainer {
		get { return s_guiContainer; }
		set {
			s_guiContainer = value;
			// The old fish-finder object belongs to the previous screen, so the next change builds
			// a new one.
			s_sonar = null;
			if (value != null) {
				Wire(value);
			}
		}
	}

	private static void Wire(FishingGUIContainer container)
	{
		container.buttonStrike.Script.Clicked += delegate { LogicDirector.OnCast(); };
		iGUISmartPrefab_ReelKnobObject knob = container.reelKnob.Script;
		knob.Tapped += delegate { LogicDirector.OnReelTap(); };
		knob.Turned += delegate(float angle) { LogicDirector.OnReelTurn(angle); };
		knob.Released += delegate { LogicDirector.OnRealRelease(); };

		container.fisheryItemsPanel.Script.BaitPrevClicked += delegate { LogicDirector.OnBeltBaitPrev(); };
		container.fisheryItemsPanel.Script.BaitNextClicked += delegate { LogicDirector.OnBeltBaitNext(); };

		iGUISmartPrefab_ToolsPanel tools = container.toolsPanel.Script;
		tools.MainMenuClicked += ShowMainMenu;
		// The shop and inventory open on the container captured here, not on whatever GUIContainer
		// holds later.
		tools.ShopClicked += delegate { container.ShowShop(); };
		tools.InventoryClicked += delegate { container.ShowInventory(MessagesContainer); };
		tools.ReturnClicked += delegate { LogicDirector.LoadManagementScene(); };
		tools.HelpClicked += delegate { LogicDirector.OnHelp(); };

		iGUISmartPrefab_ResourcesPanel resources = container.resourcesPanel.Script;
		resources.MoreCashButtonClicked += ShowAddMoreCash;
		resources.MoreCoinsButtonClicked += ShowAddMoreCoins;
		resources.MoreEnergyButtonClicked += ShowConsumables;
		resources.MoreStaminaButtonClicked += ShowConsumables;
		// The subscription is global and outlives the scene; OnDestroy removes it.
		GameEventsManager.SharedInstance.LevelWasUp += ShowLevelUp;
	}

	/// <summary>A new level on the trip: the popup with the level and what it unlocks; its cross closes it.</summary>
	private static void ShowLevelUp()
	{
		iGUISmartPrefab_LevelupPopup popup = GUIContainer.ShowLevelupDialog().Script;
		// The profile is read when the popup opens, so the level shown is the current one.
		UPProfile profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		popup.SetNewLevelValue(profile.Level);
		popup.SetUnlockedItems(profile);
		// Share only closes the popup, the same as dismissing it.
		popup.ShareButtonClicked += delegate(IDismissableDialog d) { GUIContainer.HideDialog(d); };
		popup.Dismissed += delegate(IDismissableDialog d) { GUIContainer.HideDialog(d); };
	}

	/// <summary>The trip's main menu, a new popup each time: Return closes it; Help and Buy close it and open the help or the shiners store.</summary>
	private static void ShowMainMenu()
	{
		iGUISmartPrefab_MainMenuPopup menu = GUIContainer.ShowMainMenu().Script;
		menu.Dismissed += delegate(IDismissableDialog d) { GUIContainer.HideDialog(d); };
		// The menu is closed before the help or shop opens, so the two do not stack.
		menu.HelpClicked += delegate { GUIContainer.HideDialog(menu); LogicDirector.OnHelp(); };
		menu.BuyClicked += delegate { GUIContainer.HideDialog(menu); ShowAddMoreCash(); };
	}

	public static void ShowAddMoreCoins()
	{
		GUIContainer.ShowShop().ShowResources();
	}

	public static void ShowAddMoreCash()
	{
		// The callback given to OnBuyMoney only writes a log line.
		LogicDirector.OnBuyMoney(delegate { LOG.Info("Shop for shiners shown"); });
	}

	private static void ShowConsumables()
	{
		GUIContainer.ShowShop().ShowConsumables();
	}

	public static void ShowThrobber() { MessagesContainer.ShowThrobber(); }

	public static void HideThrobber() { MessagesContainer.HideThrobber(); }

	public static void OnDestroy()
	{
		GameEventsManager.SharedInstance.LevelWasUp -= ShowLevelUp;
		// Clearing these makes Redraw return early until a new scene sets them again.
		LogicDirector = null;
		MessagesContainer = null;
		s_guiContainer = null;
		s_sonar = null;
	}

	/// <summary>The location's features, and tournament mode when the trip is a tournament or competition.</summary>
	public static void SetupLocationFeatures()
	{
		foreach (FishingLocationFeatureDescription feature in LogicDirector.LocationFeatures) {
			GUIContainer.AddLocationFeature(feature.Name, feature.Description, feature.Image);
		}
		// Only one mode is set; tournament wins over record competition, which wins over global
		// tournament.
		if (LogicDirector.CurrentTournament != null) {
			GUIContainer.SetTournamentMode(true, LogicDirector.CurrentTournament);
		} else if (LogicDirector.CurrentRecordCompetition != null) {
			GUIContainer.SetTournamentMode(true, LogicDirector.CurrentRecordCompetition);
		} else if (LogicDirector.CurrentGlobalTournament != null) {
			GUIContainer.SetTournamentMode(true, LogicDirector.CurrentGlobalTournament);
		}
	}

	public static void OnEnterStateReadyToCast() { s_fighting = false; GUIContainer.SwitchToWaitingState(); }

	/// <summary>
	/// Requesting a fish and casting share the casting panel.
	/// </summary>
	public static void OnEnterStateRequestingFish() { GUIContainer.SwitchToCastingState(); }

	public static void OnEnterStateCasting() { GUIContainer.SwitchToCastingState(); }

	public static void OnEnterStateWaitingForBite() { GUIContainer.SwitchToWaitingForBiteState(); }

	public static void OnEnterStateFighting() { s_fighting = true; GUIContainer.SwitchToFightingState(); }

	/// <summary>
	/// Shows the review panel but opens no dialog; only OnEnterStateReviewingResult does.
	/// </summary>
	public static void OnEnterStateReportingResult() { s_fighting = false; GUIContainer.SwitchReviewingResultState(); }

	public static void OnFishAggressive() { LOG.Debug("The fish turns aggressive"); }

	/// <summary>What came out of the water: a fish to keep, sell or release, loot, or nothing.</summary>
	public static void OnEnterStateReviewingResult()
	{
		s_fighting = false;
		GUIContainer.SwitchReviewingResultState();
		// Captured so that the dialog buttons report to the director that produced this result.
		MiniGameLogicDirector director = LogicDirector;
		// A FishCought result that is neither a fish nor loot falls through to the bad-result
		// dialog.
		if (director.GameResult == CatchingLogic.FishingResult.FishCought && director.IsCatchableFish) {
			iGUISmartPrefab_FishingResultFishPopup popup = GUIContainer.ShowFishingResultFishDialog().Script;
			popup.SetFish(director.CatchableName, director.CatchableWeight, FishMarks(director), director.CatchableExperience,
				director.FishExpBonus, director.FishPrice, director.IsFishPriceShiners, true);
			// Each button hides the dialog before telling the director, and each choice ends with
			// one call.
			popup.KeepClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.OnTakeFish(); };
			popup.SellClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.OnSellFish(); };
			popup.ReleaseClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.OnReleaseFish(); };
		} else if (director.GameResult == CatchingLogic.FishingResult.FishCought && director.IsCatchableLoot) {
			iGUISmartPrefab_FishingResultItemPopup popup = GUIContainer.ShowFishingResultItemDialog().Script;
			popup.SetItem(director.CatchableName, director.CollectionNameForCurrentCatchable, director.CatchableExperience, director.IsLootContainerBuildingBuilt);
			popup.OkClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.OnDismissItemResult(); };
		} else {
			iGUISmartPrefab_FishingBadResultPopup popup = GUIContainer.ShowFishingResultBadDialog().Script;
			popup.SetMessage(Localization.Translate(BadResultText(director)));
			popup.OkClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.OnDismissBadResult(); };
		}
	}

	private static string BadResultText(MiniGameLogicDirector director)
	{
		switch (director.GameResult) {
			case CatchingLogic.FishingResult.FishTooBig: return "IDS_FISHING_RESULT_TOO_BIG";
			case CatchingLogic.FishingResult.FishLost: return "IDS_FISHING_RESULT_LOST";
			case CatchingLogic.FishingResult.LineIsBroken: return "IDS_FISHING_RESULT_LINE_BROKEN";
			case CatchingLogic.FishingResult.RodIsBroken: return "IDS_FISHING_RESULT_ROD_BROKEN";
			case CatchingLogic.FishingResult.FishRelesed: return "IDS_FISHING_RESULT_RELEASED";
			// Covers NotDecided and a FishCought that reaches this method; the caller translates
			// the key.
			default: return "IDS_FISHING_RESULT_CRAP";
		}
	}

	private static string FishMarks(MiniGameLogicDirector director)
	{
		var marks = new List<string>();
		if (director.IsFishRecordFish) marks.Add(Localization.Translate("IDS_FISH_MARK_RECORD"));
		if (director.FishIsTrothy) marks.Add(Localization.Translate("IDS_FISH_MARK_TROPHY"));
		if (director.FishIsLegend) marks.Add(Localization.Translate("IDS_FISH_MARK_LEGEND"));
		if (director.FishIsMonster) marks.Add(Localization.Translate("IDS_FISH_MARK_MONSTER"));
		if (director.FishHardRoe) marks.Add(Localization.Translate("IDS_FISH_MARK_HARD_ROE"));
		// With no marks the result is empty; otherwise it begins with a space, such as " " + the
		// record and trophy texts joined by ", ".
		return marks.Count == 0 ? string.Empty : " " + string.Join(", ", marks.ToArray());
	}

	public static void OnCastWithIncompleteSet(OnCastWithIncompleteSetReason reason)
	{
		switch (reason) {
			case OnCastWithIncompleteSetReason.Rod: MessagesContainer.ShowAlert(Localization.Translate("IDS_FISHING_NO_ROD")); break;
			case OnCastWithIncompleteSetReason.Reel: MessagesContainer.ShowAlert(Localization.Translate("IDS_FISHING_NO_REEL")); break;
			default: MessagesContainer.ShowAlert(Localization.Translate("IDS_FISHING_NO_BAIT")); break;
		}
	}

	public static void OnUsingFishFinderInGT()
	{
		MessagesContainer.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_NO_FISH_FINDER"));
	}

	public static void OnCriticalErrorInGTAPI(Action leave)
	{
		// The caller's leave action is passed to the alert together with the message.
		MessagesContainer.ShowAlert(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_CRITICAL_ERROR"), leave);
	}

	public static void OnLootCollectionCompleted(LootsCollection collection)
	{
		iGUISmartPrefab_ItemCollectionCompletePopup popup = GUIContainer.ShowItemCollectionCompleteDialog().Script;
		popup.SetCollectionName(collection.XmlModel.Title);
		popup.OkClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); };
	}

	/// <summary>The fish finder shows what would bite now: its name and weight, or loot.</summary>
	public static void OnChangeSonarCatchable(Catchable catchable)
	{
		// If the container has changed, the field is null again and the object is rebuilt on the
		// new screen.
		if (s_sonar == null) {
			s_sonar = SmartPrefab<iGUISmartPrefab_LocationFeatureObject>.Create(GUIContainer.m_fishingScreen);
			s_sonar.Script.SetFeatureName("IDS_FISH_FINDER");
		}
		// The text is made here: the feature object would translate it as a key.
		iGUILabel description = s_sonar.Script.featureDescriptionLabel;
		FishInstance fish = catchable as FishInstance;
		if (fish != null) {
			// The weight is written with two decimals in the current culture, so 2.5 becomes
			// "2.50".
			description.label.text = Localization.Translate("IDS_FISH_FINDER_FISH", Localization.TryTranslate(fish.SpecieOfFish.XmlModel.Name), fish.Weight.ToString("F2"));
		} else if (catchable is LootInstance) {
			description.label.text = Localization.Translate("IDS_FISH_FINDER_LOOT");
		} else {
			// Any other catchable, null included, clears the text.
			description.label.text = string.Empty;
		}
	}

	public static void OnTournamentEnd()
	{
		TournamentInstance tournament = LogicDirector.CurrentTournament;
		Reward[] prizes = tournament.Tournament.Prizes;
		int place = tournament.PlayerPlace;
		// The place is used as an index into the prizes, so place 0 is the winner's prize; a place
		// past the last prize, such as 3 with three prizes, shows no prize line.
		string prize = place < prizes.Length ? Localization.Translate("IDS_TOURNAMENT_END_PRIZE", prizes[place].XmlModel.Coins, prizes[place].XmlModel.Money) : string.Empty;
		ShowEnd(tournament, Localization.Translate(place == 0 ? "IDS_TOURNAMENT_END_WON" : "IDS_TOURNAMENT_END"), prize);
	}

	public static void OnRecordCompetitionEnd(bool isNewRecord)
	{
		// Record competitions show no prize text.
		ShowEnd(LogicDirector.CurrentRecordCompetition, Localization.Translate(isNewRecord ? "IDS_RECORD_COMPETITION_END_NEW_RECORD" : "IDS_RECORD_COMPETITION_END"), string.Empty);
	}

	/// <summary>The prize shown is the tournament's prize for the player's place, if it has one.</summary>
	public static void OnGlobalTournamentEnd()
	{
		GlobalTornamentInstance tournament = LogicDirector.CurrentGlobalTournament;
		string prize = string.Empty;
		int place = tournament.PlayerPlace;
		// Unlike OnTournamentEnd, this checks for a missing prize array and for null entries.
		if (tournament.Prizes != null && place < tournament.Prizes.Length && tournament.Prizes[place] != null) {
			Reward reward = tournament.Prizes[place];
			prize = Localization.Translate("IDS_TOURNAMENT_END_PRIZE", reward.XmlModel.Coins, reward.XmlModel.Money);
		}
		// The title is the tournament's own name and is not a translation key.
		ShowEnd(tournament, tournament.Name, prize);
	}

	private static void ShowEnd(ITournamentDataSource tournament, string title, string prize)
	{
		iGUISmartPrefab_TournamentEndPopupBase popup = GUIContainer.ShowTournamentEndDialog().Script;
		popup.SetResult(tournament, title, prize);
		MiniGameLogicDirector director = LogicDirector;
		// The director is captured when the popup opens, and OK leaves for the management scene
		// through it.
		popup.OkClicked += delegate(IDialog d) { GUIContainer.HideDialog(d); director.LoadManagementScene(); };
	}

	/// <summary>Every frame: the bars and reel while fighting (turning the reel itself with auto-reel), resources and chums.</summary>
	public static void Redraw()
	{
		MiniGameLogicDirector director = LogicDirector;
		// Guards the frames before setup and after OnDestroy.
		if (GUIContainer == null || director == null) {
			return;
		}
		if (s_fighting) {
			if (PrefsManager.IsAutoReelOn) {
				// Auto-reel taps and turns the reel each frame, as the player would. At 60 fps the
				// turn is about 720 × 0.0167 ≈ 12 degrees per frame. It releases the reel once the
				// tension reaches the safe share.
				if (director.LineTension < director.MaxSafeLineTension * AutoReelSafeShare) {
					director.OnReelTap();
					director.OnReelTurn(AutoReelDegreesPerSecond * Time.deltaTime);
				} else {
					director.OnRealRelease();
				}
			}
			// The knob follows the director's angle whether the player or auto-reel turned it.
			GUIContainer.reelKnob.Script.SetAngle(director.ReelOffDegree);
		}
		if (s_sonar != null) {
			// Visibility follows the director every frame, but only after the first fish-finder
			// change has created the object.
			if (director.IsFishFinderTurnedOn) s_sonar.Script.Show(); else s_sonar.Script.Hide();
		}
		// The bars are refreshed in every state, not only while fighting.
		GUIContainer.fishingBarsPanel.Script.SetValues(director.LineTension, director.MaxSafeLineTension, director.LineLength,
			director.FishStrenght, director.MaxFishStrenght, director.IsFishAggressive);

		iGUISmartPrefab_ResourcesPanel resources = GUIContainer.resourcesPanel.Script;
		resources.SetCoins(director.Coins);
		resources.SetMoney(director.Money);
		resources.SetEnergy(director.Energy);
		resources.SetMaxEnergy(director.MaxEnergy);
		resources.SetSecondsTillEnergyIncrease(director.SecondsTillEnergyIncrease);
		resources.SetStamina(director.Stamina);
		resources.SetMaxStamina(director.MaxStamina);
		resources.SetSecondsTillStaminaIncrease(director.SecondsTillStaminaIncrease);
		resources.SetLevel(director.Level);
		resources.SetExperience(director.Experience);
		resources.SetExpToNextLevel(director.ExpToNextLevel);

		UPWorkingFishFood[] chums = director.WorkingFishFoods;
		// The count is set first, then each index from 0 to Length - 1 is filled.
		GUIContainer.SetChumCount(chums.Length);
		for (int i = 0; i < chums.Length; i++) {
			// Time left is activation plus duration in minutes, minus now: an activation at 12:00
			// with a 30-minute duration gives 10 minutes at 12:20. A chum past its end shows zero.
			TimeSpan left = chums[i].ActivationTime + TimeSpan.FromMinutes(chums[i].FishFood.XmlModel.DurationTime) - MainTimer.Now;
			GUIContainer.SetChumName(i, chums[i].FishFood.XmlModel.Title);
			GUIContainer.SetChumRemainingTime(i, left < TimeSpan.Zero ? TimeSpan.Zero : left);
			GUIContainer.SetChumImageAsset(i, chums[i].FishFood.Image);
		}
	}
}
