/*
 * Builds and drives the GUI of the fishing screen and serves as its dialog display. The
 * constructor adds a dialogs container to the root, wraps the fishing screen in an
 * ActiveOnlyDialogDisplayImpl, creates the fixed panels and picks the small-screen prefabs for the
 * shop and inventory windows. The Switch methods show and hide panels for each phase of a cast,
 * and on small screens they also hide the side panels while casting. Location features and chum
 * indicators are stacked one below another through a shared counter. Each dialog Show method
 * creates its prefab in the dialogs container and hands it to the display impl, which also backs
 * every IDialogDisplay member.
 */
using ZennoNix;
using ZennoNix.Common;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using static ZennoNix.Catalog.RecordsUnlock;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using ZennoNix.Resources;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using ChartboostSDK;
using iGUI;
using Minigame;
using UnityEngine;

/*
 Main container insside the iGUIRoot with all elements of Fishing.unity scene 
 */
using Profile = ZennoNix.UserProfile.UPProfile;

namespace iGUI
{
	public class FishingGUIContainer : IDialogDisplay
	{
		/// <summary>
		/// Every window, popup, alert and active-dialog call of this class is forwarded to this
		/// object.
		/// </summary>
		private ZennoNix.ActiveOnlyDialogDisplayImpl m_dialogDisplayImpl;
		
		public iGUIRoot m_root;
		public iGUIContainer m_fishingScreen;
		public iGUIContainer m_dialogsScreen;
		
		public SmartPrefab<iGUISmartPrefab_FisheryItemsPanel> fisheryItemsPanel;
		public SmartPrefab<iGUISmartPrefab_FishingBarsPanel> fishingBarsPanel;
		public SmartPrefab<iGUISmartPrefab_ToolsPanel> toolsPanel;
		public SmartPrefab<iGUISmartPrefab_ResourcesPanel> resourcesPanel;
		public SmartPrefab<iGUISmartPrefab_ReelKnobObject> reelKnob;
		public SmartPrefab<iGUISmartPrefab_ButtonStrike> buttonStrike;
		public SmartPrefab<iGUISmartPrefab_FishingTournamentPanel> fishingTournamentPanel;
		public SmartPrefab<iGUISmartPrefab_QuestsPanel> questsPanel;
		/// <summary>
		/// Location features in the order added; on small screens the Switch methods show and hide
		/// them together with the chums.
		/// </summary>
		public List<SmartPrefab<iGUISmartPrefab_LocationFeatureObject>> m_features = new List<SmartPrefab<iGUISmartPrefab_LocationFeatureObject>>();
		/// <summary>
		/// Chum indicators, null until the first SetChumCount and rebuilt whenever that call gets a
		/// different count.
		/// </summary>
		public SmartPrefab<iGUISmartPrefab_LocationFeatureObject>[] m_chums;
		/// <summary>
		/// Number of features added so far; it sets both the slot of each new feature and the slot
		/// where the chums start.
		/// </summary>
		private int m_featuresSoFar = 0;
		
		/// <summary>
		/// Created once in the constructor, using the small-screen prefab names when the device has
		/// a small screen.
		/// </summary>
		private CachedWindowController<iGUISmartPrefab_ShopPopup> shopWindow;
		private CachedWindowController<iGUISmartPrefab_InventoryPopup> inventoryWindow;
		
		public FishingGUIContainer (iGUIRoot root, iGUIContainer fishingScreen)
		{
			m_root = root;
			m_fishingScreen = fishingScreen;
			
			// The dialog Show methods create their prefabs in this container under the root, not
			// in the fishing screen.
			m_dialogsScreen = m_root.addElement<iGUIContainer>();
			m_dialogsScreen.setPositionAndSize(new Rect(0, 0, 1, 1));
			m_dialogsScreen.setOrder(1);
			
			m_dialogDisplayImpl = new ZennoNix.ActiveOnlyDialogDisplayImpl(m_fishingScreen);
			
			CreateSmartObjects();
			
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				shopWindow = new CachedWindowController<iGUISmartPrefab_ShopPopup>(m_dialogDisplayImpl, "iGUISmartPrefab_SmallShopPopup");
				inventoryWindow = new CachedWindowController<iGUISmartPrefab_InventoryPopup>(m_dialogDisplayImpl, "iGUISmartPrefab_SmallInventoryPopup");
			} else {
				shopWindow = new CachedWindowController<iGUISmartPrefab_ShopPopup>(m_dialogDisplayImpl);
				inventoryWindow = new CachedWindowController<iGUISmartPrefab_InventoryPopup>(m_dialogDisplayImpl);
			}
		}
		
		public IDialogDisplay GetDialogDisplayImpl()
		{
			return m_dialogDisplayImpl;
		}
		
		private void CreateSmartObjects()
		{
			reelKnob = SmartPrefab<iGUISmartPrefab_ReelKnobObject>.Create(m_fishingScreen);
			buttonStrike = SmartPrefab<iGUISmartPrefab_ButtonStrike>.Create(m_fishingScreen);
			fishingBarsPanel = SmartPrefab<iGUISmartPrefab_FishingBarsPanel>.Create(m_fishingScreen);

			toolsPanel = SmartPrefab<iGUISmartPrefab_ToolsPanel>.Create(m_fishingScreen);
			toolsPanel.Script.SwitchToFishingMode();
			// Top margin of 5 divided by the screen scale, rounded up: with Scale 2 this is
			// ceil(2.5) = 3.
			toolsPanel.GuiElement.setMargin(new RectOffset(0, 0, (int)Mathf.Ceil(5.0f / ScreenProperties.Scale()), 0));

			resourcesPanel = SmartPrefab<iGUISmartPrefab_ResourcesPanel>.Create(m_fishingScreen);
			resourcesPanel.Script.HideVisitorsPanel();
			
			questsPanel = SmartPrefab<iGUISmartPrefab_QuestsPanel>.Create(m_fishingScreen);
			
			fisheryItemsPanel = SmartPrefab<iGUISmartPrefab_FisheryItemsPanel>.Create(m_fishingScreen);
			
			// Small screens move the bars panel to y 25. The smallest screens also switch the
			// items panel to its small layout and shrink the reel knob to half size; other small
			// screens use three quarters.
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				fishingBarsPanel.GuiElement.positionAndSize.y = 25;
				if (ScreenProperties.isDeviceHasUberSmallScreen()) {
					fisheryItemsPanel.Script.SetSmallScreen(true);
					reelKnob.Script.Knob().setPositionAndSize(new Rect(1, 1, 0.5f, 0.5f));
				} else {
					reelKnob.Script.Knob().setPositionAndSize(new Rect(1, 1, 0.75f, 0.75f));
				}
			}
			
			// Must stay last: SwitchToWaitingState calls into the knob, strike button, bars,
			// resources and tools panels without null checks, so they must already exist.
			SwitchToWaitingState();
		}
		
		public void SetTournamentMode(bool turnedOn)
		{
			SetTournamentMode(turnedOn, null, null, null);
		}
		
		public void SetTournamentMode(bool turnedOn, TournamentInstance tournament)
		{
			SetTournamentMode(turnedOn, tournament, null, null);
		}
		
		public void SetTournamentMode(bool turnedOn, RecordCompetitionInstance competition)
		{
			SetTournamentMode(turnedOn, null, competition, null);
		}
		
		public void SetTournamentMode(bool turnedOn, GlobalTornamentInstance tournament)
		{
			SetTournamentMode(turnedOn, null, null, tournament);
		}
		
		/// <summary>
		/// The tournament panel is created when missing and reused. At most one of the three
		/// instances is applied, checked in this order. Turning the mode off changes nothing.
		/// </summary>
		private void SetTournamentMode(bool turnedOn, TournamentInstance tournament, RecordCompetitionInstance competition, GlobalTornamentInstance globalTournament)
		{
			if (turnedOn) {
				if (fishingTournamentPanel == null) {
					fishingTournamentPanel = SmartPrefab<iGUISmartPrefab_FishingTournamentPanel>.Create(m_fishingScreen);
				}
				questsPanel.GuiElement.enabled = false;
				if(tournament != null) {
					fishingTournamentPanel.Script.SetTournament(tournament);
				} else if(competition != null) {
					fishingTournamentPanel.Script.SetTournament(competition);
				} else if(globalTournament != null) {
					fishingTournamentPanel.Script.SetTournament(globalTournament);
				}
			}
		}
		
		public void AddLocationFeature(string featureName, string featureDescrption, Asset featureImage)
		{
			// Small screens push every feature a further 50 down.
			var dialogY = 0;
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				dialogY = 50;
			}
			SmartPrefab<iGUISmartPrefab_LocationFeatureObject> l_featureObject = SmartPrefab<iGUISmartPrefab_LocationFeatureObject>.Create(m_fishingScreen);
			l_featureObject.Script.SetFeatureName(featureName);
			l_featureObject.Script.SetFeatureDescription(featureDescrption);
			l_featureObject.Script.SetFeatureImage(featureImage);
			
			// Stacks features one height apart: the third feature (m_featuresSoFar 2) with height
			// 40 lands at its prefab y plus 80, plus 50 on small screens.
			l_featureObject.GuiElement.setY(l_featureObject.GuiElement.positionAndSize.y + l_featureObject.GuiElement.positionAndSize.height * m_featuresSoFar + dialogY);
			m_features.Add(l_featureObject);
			m_featuresSoFar++;
		}
		
		public void SetChumCount(int chumCount)
		{
			var dialogY = 0;
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				dialogY = 50;
			}
			// A different count removes the old indicators from the screen and rebuilds all of
			// them; the same count keeps the existing ones untouched.
			if (m_chums != null && m_chums.Length != chumCount) {
				for (var i = 0; i < m_chums.Length; ++i) {
					m_fishingScreen.removeElement(m_chums[i].Script.GetRootElement());
				}
				m_chums = null;
			}
			if (m_chums == null) {
				m_chums = new SmartPrefab<iGUISmartPrefab_LocationFeatureObject>[chumCount];
				for (var i = 0; i < chumCount; ++i) {
					m_chums[i] = SmartPrefab<iGUISmartPrefab_LocationFeatureObject>.Create(m_fishingScreen);
					// Chums continue below the features: with 2 features and height 40, chum 1 is
					// placed at its prefab y plus 40 * 3, plus 50 on small screens.
					m_chums[i].GuiElement.setY(m_chums[i].GuiElement.positionAndSize.y + m_chums[i].GuiElement.positionAndSize.height * (m_featuresSoFar + i) + dialogY);
				}
			}
		}
		
		public void SetChumName(int chumNumber, string name)
		{
			// chumNumber must be below the count last passed to SetChumCount; the same holds for
			// the other chum setters.
			m_chums[chumNumber].Script.SetFeatureName(name);
			m_chums[chumNumber].Script.SetFeatureDescription(string.Empty);
		}
		
		public void SetChumRemainingTime(int chumNumber, TimeSpan duration)
		{
			m_chums[chumNumber].Script.SetCountdownTimer(duration);
		}

		public void SetChumImageAsset(int chumNumber, Asset asset)
		{
			m_chums[chumNumber].Script.SetFeatureImage(asset);
		}
		
		public void SwitchToWaitingState()
		{
			// Puts the strike button into its wait-for-cast state and, on small screens, brings
			// back the panels that SwitchToCastingState hid.
			reelKnob.Script.Hide();
			fishingBarsPanel.Script.Hide();
			buttonStrike.Script.Show();
			buttonStrike.Script.SwitchToWaitForCastState();
			
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				resourcesPanel.Script.Show();
				if (fishingTournamentPanel != null) {
					fishingTournamentPanel.Script.Show();
				}
				if (m_chums != null) {
					foreach (var chum in m_chums) {
						chum.Script.Show();
					}
				}
				foreach(var feature in m_features) {
					feature.Script.Show();
				}
			}
			
			// The items panel accepts interactions only in this state; casting turns them off
			// again.
			if(fisheryItemsPanel != null) {
				fisheryItemsPanel.Script.SetInteractionsEnabled(true);
			}
			toolsPanel.Script.ShowBasePanel();
		}
		
		public void SwitchToCastingState()
		{
			reelKnob.Script.Hide();
			fishingBarsPanel.Script.Hide();
			buttonStrike.Script.Hide();

			if (ScreenProperties.isDeviceHasSmallScreen()) {
				resourcesPanel.Script.Hide();
				
				if (fishingTournamentPanel != null) {
					fishingTournamentPanel.Script.Hide();
				}
				if (m_chums != null) {
					foreach (var chum in m_chums) {
						chum.Script.Hide();
					}
				}
				foreach(var feature in m_features) {
					feature.Script.Hide();
				}
			}

			if(fisheryItemsPanel != null) {
				fisheryItemsPanel.Script.SetInteractionsEnabled(false);
			}
			toolsPanel.Script.HideBasePanel();
		}
		
		public void SwitchToWaitingForBiteState()
		{
			// Adds to the casting layout: the bars and the strike button return, while the reel
			// knob stays hidden.
			fishingBarsPanel.Script.Show();
			buttonStrike.Script.Show();
			buttonStrike.Script.SwitchToWaitForBiteState();
		}
		
		public void SwitchToFightingState()
		{
			// The bars panel stays as SwitchToWaitingForBiteState left it; only the knob is shown
			// and the strike button moved to its fish state.
			reelKnob.Script.Show();
			buttonStrike.Script.SwitchToFishState();
		}
		
		public void SwitchReviewingResultState()
		{
			reelKnob.Script.Hide();
			fishingBarsPanel.Script.Hide();

			// On large screens the strike button and the resources panel keep their current
			// visibility.
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				resourcesPanel.Script.Hide();
				buttonStrike.Script.Hide();
			}
		}
		
		public SmartPrefab<iGUISmartPrefab_FishingResultFishPopup> ShowFishingResultFishDialog()
		{
			// Each call creates a new popup in the dialogs container; HideDialog detaches it
			// again.
			SmartPrefab<iGUISmartPrefab_FishingResultFishPopup> dialog = SmartPrefab<iGUISmartPrefab_FishingResultFishPopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);
			
			return dialog;
		}
		
		public SmartPrefab<iGUISmartPrefab_FishingResultItemPopup> ShowFishingResultItemDialog()
		{
			SmartPrefab<iGUISmartPrefab_FishingResultItemPopup> dialog = SmartPrefab<iGUISmartPrefab_FishingResultItemPopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);
			
			return dialog;
		}

		public SmartPrefab<iGUISmartPrefab_FishingBadResultPopup> ShowFishingResultBadDialog()
		{
			SmartPrefab<iGUISmartPrefab_FishingBadResultPopup> dialog = SmartPrefab<iGUISmartPrefab_FishingBadResultPopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);

			return dialog;
		}

		public SmartPrefab<iGUISmartPrefab_LevelupPopup> ShowLevelupDialog()
		{
			SmartPrefab<iGUISmartPrefab_LevelupPopup> dialog = SmartPrefab<iGUISmartPrefab_LevelupPopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);

			return dialog;
		}
		
		public SmartPrefab<iGUISmartPrefab_WarningPopup> ShowWarningDialog()
		{
			SmartPrefab<iGUISmartPrefab_WarningPopup> dialog = SmartPrefab<iGUISmartPrefab_WarningPopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);
			
			return dialog;
		}

		public SmartPrefab<iGUISmartPrefab_ItemCollectionCompletePopup> ShowItemCollectionCompleteDialog()
		{
			SmartPrefab<iGUISmartPrefab_ItemCollectionCompletePopup> dialog = SmartPrefab<iGUISmartPrefab_ItemCollectionCompletePopup>.Create(m_dialogsScreen);
			ShowPopup(dialog.Script);

			return dialog;
		}

        public SmartPrefab<iGUISmartPrefab_TournamentEndPopupBase> ShowTournamentEndDialog()
		{
			
			string popupType = "iGUISmartPrefab_TournamentEndPopup";
			if (ScreenProperties.isDeviceHasSmallScreen()) {
				popupType = "iGUISmartPrefab_TournamentEndPopupSmallScreen";
			}

            SmartPrefab<iGUISmartPrefab_TournamentEndPopupBase> dialog = SmartPrefab<iGUISmartPrefab_TournamentEndPopupBase>.Create(m_dialogsScreen, popupType);
			ShowWindow(dialog.Script);
			
			// Expects a tournament panel to exist; removing and clearing it makes the next
			// SetTournamentMode(true, ...) create a new one.
			m_fishingScreen.removeElement(fishingTournamentPanel.GuiElement);
			fishingTournamentPanel = null;
			return dialog;
		}
		
		public iGUISmartPrefab_InventoryPopup ShowInventory(MessagesGUIContainer messagesGUI)
		{
			// The messages container is handed to the dialog before it is shown.
			inventoryWindow.Dialog.messagesGUI = messagesGUI;
			inventoryWindow.Show();
			
			return inventoryWindow.Dialog;
		}
		
		public iGUISmartPrefab_ShopPopup ShowShop()
		{
			shopWindow.Show();

			return shopWindow.Dialog;
		}
		
		public SmartPrefab<iGUISmartPrefab_MainMenuPopup> ShowMainMenu()
		{
			SmartPrefab<iGUISmartPrefab_MainMenuPopup> dialog = SmartPrefab<iGUISmartPrefab_MainMenuPopup>.Create(m_dialogsScreen);
			// The menu gets this container as its display, so dialogs it opens go through the same
			// display impl.
			dialog.Script.DialogDisplay = this;
			ShowWindow(dialog.Script);
			
			return dialog;
		}
		
		public void ShowWindow(IDialog windowToShow)
		{
			m_dialogDisplayImpl.ShowWindow(windowToShow);
		}
		
		public void ShowPopup(IDialog dialogToShow)
		{
			m_dialogDisplayImpl.ShowPopup(dialogToShow);
		}
		
		public void ShowAlert(IDialog dialogToShow)
		{
			m_dialogDisplayImpl.ShowAlert(dialogToShow);
		}
		
		public void HideDialog(IDialog dialogToHide)
		{
			m_dialogDisplayImpl.HideDialog(dialogToHide);
			// After the impl hides the dialog, its root element is detached, so dialogs created by
			// the Show methods do not pile up in the dialogs container.
			dialogToHide.GetRootElement().RemoveFromParent();
		}
		
		public iGUIContainer GetContainerToDisplay()
		{
			return m_dialogDisplayImpl.GetContainerToDisplay();
		}
		
		public IDialog GetActiveDialog()
		{
			return m_dialogDisplayImpl.GetActiveDialog();
		}
	}
}
