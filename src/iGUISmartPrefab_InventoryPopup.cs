/*
 * Builds the inventory dialog. Init adds one tab button per Tab value and subscribes to profile
 * updates. ShowTab clears the item container and fills it with one cell per owned thing of that
 * tab, read fresh from the current profile. Fish, stocks, loot and records have their own
 * controllers, and the remaining tabs filter profile.Items by TabOf. The open tab is redrawn on
 * show, on each profile update and whenever messagesGUI is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iGUI;
using UnityEngine;
using ZennoNix;
using ZennoNix.Common;
using ZennoNix.ShopAndInventory;
using ZennoNix.UserProfile;

/// <summary>
/// The player's inventory: a tab per kind of owned thing, a cell per item with its action (equip,
/// use, fix, sell) on a sheet opened from the cell; the open tab is rebuilt after each change of the profile.
/// </summary>
public class iGUISmartPrefab_InventoryPopup : SmartObjectBase, IDismissableDialog
{
	/// <summary>
	/// Declaration order is the order of the tab buttons, and each name, upper-cased, forms a label
	/// id such as IDS_INVENTORY_TAB_FISHSTOCKS.
	/// </summary>
	public enum Tab { Equipment, Baits, Consumables, Fish, FishStocks, Loot, Records }

	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel inventoryPopup;
	[HideInInspector]
	public iGUIButton inventoryCloseButton;
	[HideInInspector]
	public iGUIContainer inventoryTabs;
	[HideInInspector]
	public iGUIContainer inventoryItems;

	/// <summary>
	/// Handed to each item controller when it is built; while it is null the not-enough alert is
	/// skipped.
	/// </summary>
	private MessagesGUIContainer m_messagesGUI;

	private const float CELL_HEIGHT = 60f;
	private Tab m_tab = Tab.Equipment;

	public event Action<IDismissableDialog> Dismissed;

	/// <summary>Use on a caught fish.</summary>
	public event Action<UPFish> UseFishClicked;

	public Tab CurrentTab { get { return m_tab; } }

	/// <summary>
	/// Where the cells show their confirmations and refusals.
	/// </summary>
	public MessagesGUIContainer messagesGUI
	{
		get { return m_messagesGUI; }
		// Setting it rebuilds the open tab because the item controllers only take the container
		// when they are constructed.
		set { m_messagesGUI = value; ShowTab(m_tab); }
	}

	public iGUIElement GetRootElement()
	{
		return GetComponent<iGUIElement>();
	}

	public void OnShow()
	{
		ShowTab(m_tab);
	}

	public void OnHide()
	{
	}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(inventoryCloseButton, caller => { if (Dismissed != null) Dismissed(this); });
		foreach (Tab tab in Enum.GetValues(typeof(Tab)))
		{
			// Each button goes below the previous one: the first at y = 0, the third at y = 60.
			var button = inventoryTabs.addElement<iGUIButton>(new Rect(0, inventoryTabs.items.Length * 30f, 1, 30f));
			button.name = "inventory " + tab;
			button.label.text = Localization.Translate("IDS_INVENTORY_TAB_" + tab.ToString().ToUpperInvariant());
			// Each click handler captures its own copy of the tab.
			var buttonTab = tab;
			iGUIButtonActionWrapper.WrapButtonClickCallback(button, caller => ShowTab(buttonTab));
		}
		// Paired with the removal in OnDestroy, so the shared manager stops calling into a
		// destroyed popup.
		GameEventsManager.SharedInstance.UserProfileWasUpdated += ProfileUpdated;
	}

	void OnDestroy()
	{
		GameEventsManager.SharedInstance.UserProfileWasUpdated -= ProfileUpdated;
	}

	/// <summary>
	/// The cells follow the profile, whatever changed it.
	/// </summary>
	private void ProfileUpdated(UPProfile profile)
	{
		ShowTab(m_tab);
	}

	public void ShowConsumables()
	{
		ShowTab(Tab.Consumables);
	}

	public void ShowTab(Tab tab)
	{
		m_tab = tab;
		// Old cells are dropped first, so positions start again from the top.
		inventoryItems.removeAll();
		var profile = UserProfileManager.GetInstance().GetProfile().Profile;
		foreach (var cell in CreateCells(tab, profile))
		{
			var inventoryCell = cell as IInventoryItemCellController;
			if (inventoryCell != null)
			{
				// A new action sheet is created on each click rather than up front.
				inventoryCell.ManipulateClicked += () => inventoryCell.SetupActionSheet(PopupBase.Create<iGUISmartPrefab_ActionSheet>());
				inventoryCell.NotEnoughMoney += NotEnoughMoneyOrCoins;
				inventoryCell.NotEnoughCoins += NotEnoughMoneyOrCoins;
			}
			var itemCell = SmartPrefab<iGUISmartPrefab_ItemObject>.Create(inventoryItems);
			// The new cell is already in the container, hence the minus one: the first cell sits
			// at y = 0, the fourth at 180.
			itemCell.GuiElement.setPositionAndSize(new Rect(0, (inventoryItems.items.Length - 1) * CELL_HEIGHT, 1, CELL_HEIGHT));
			cell.SetupItemCell(itemCell);
		}
	}

	private IEnumerable<IItemCellController> CreateCells(Tab tab, UPProfile profile)
	{
		switch (tab)
		{
			case Tab.Fish:
				// Select is lazy, so these controllers are only made when ShowTab enumerates them.
				return profile.Fishes.Objects.Select(f => {
					var cell = new FishInventoryCellController(new FishInventoryItem(f));
					cell.UseFishClicked += fish => { if (UseFishClicked != null) UseFishClicked(fish); };
					return (IItemCellController)cell;
				});
			case Tab.FishStocks:
				return profile.FishStocks.Objects.Select(s => (IItemCellController)new FishStockInventoryCellController(new FishStockInventoryItem(s)));
			case Tab.Loot:
				return profile.Loots.Objects.Select(l => (IItemCellController)new LootInventoryCellController(new LootInventoryItem(l), iGUISmartPrefab_ItemObject.BackColor.Yellow));
			case Tab.Records:
				// Only species with a positive Total get a record row.
				return profile.Stats.FishSpecies.Objects.Where(s => s.Total > 0).Select(s => (IItemCellController)new FishRecordInventoryCellController(new FishRecordInventoryItem(s)));
		}
		// Equipment, Baits and Consumables end up here; items that CreateItemCell returns null for
		// are dropped.
		return profile.Items.Objects.Where(item => TabOf(item) == tab).Select(CreateItemCell).Where(cell => cell != null);
	}

	private static Tab TabOf(UPBaseItem item)
	{
		if (item is UPBaits) return Tab.Baits;
		// Anything that is not bait, food, drink or fish food falls to Equipment, including types
		// that CreateItemCell has no case for.
		if (item is UPFood || item is UPDrink || item is UPFishFood) return Tab.Consumables;
		return Tab.Equipment;
	}

	private IItemCellController CreateItemCell(UPBaseItem item)
	{
		switch (item)
		{
			case UPBaits i: return new BaitsInventoryCellController(i, m_messagesGUI);
			case UPCloth i: return new ClothesInventoryCellController(i, m_messagesGUI);
			case UPDrink i: return new DrinkInventoryCellController(i, m_messagesGUI);
			case UPFishFinder i: return new FishFinderInventoryCellController(i, m_messagesGUI);
			case UPFishFood i: return new FishFoodInventoryCellController(i, m_messagesGUI);
			case UPFood i: return new FoodInventoryCellController(i, m_messagesGUI);
			case UPLure i: return new LureInventoryCellController(i, m_messagesGUI);
			case UPReelAndLine i: return new ReelAndLineInventoryCellController(i, m_messagesGUI);
			case UPRod i: return new RodInventoryCellController(i, m_messagesGUI);
			case UPSupport i: return new SupportInventoryCellController(i, m_messagesGUI);
			case UPTournamentInvitation i: return new TournamentInvitationInventoryCellController(i, m_messagesGUI);
			case UPTransport i: return new TransportInventoryCellController(i, m_messagesGUI);
		}
		return null;
	}

	private void NotEnoughMoneyOrCoins()
	{
		// Money and coin shortfalls show the same alert.
		if (m_messagesGUI != null)
		{
			m_messagesGUI.ShowAlert(Localization.Translate("IDS_UNLOCK_CONDITION_NO_MONEY"));
		}
	}
}
