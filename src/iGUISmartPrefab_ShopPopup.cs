/*
 * Drives the shop popup: SetCategories rebuilds a vertical column of tabs, and each tab calls
 * ShowCategory, which clears the item container and fills it with one prefab cell per catalog
 * entry of that category. Init wires the close button, installs every category and subscribes to
 * profile updates, so balance or ownership changes redraw the open category; OnDestroy removes
 * that subscription. Cells that report a money or coin shortage switch the shop to the Resources
 * tab, and building cells forward the chosen building through BuildingSelected. Closing raises
 * Dismissed and leaves hiding the popup to the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iGUI;
using UnityEngine;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.ShopAndInventory;

/// <summary>
/// The shop: a tab per category and a cell per item of the open category. A visitor on a friend's
/// site gets fewer categories (no buildings or fish stocks).
/// </summary>
public class iGUISmartPrefab_ShopPopup : SmartObjectBase, IDismissableDialog
{
	public enum Category { Rods, ReelsAndLines, Lures, Baits, FishFood, Food, FishFinders, Clothes, Transport, Support, FishStocks, Buildings, Resources }

	/// <summary>
	/// Enum.GetValues yields the values in declared order, so Rods is the first tab.
	/// </summary>
	public static readonly Category[] AllCategories = (Category[])Enum.GetValues(typeof(Category));

	/// <summary>
	/// Keeps the declared order minus two entries, so a visitor gets 11 tabs.
	/// </summary>
	public static readonly Category[] VisitorCategories = AllCategories.Where(c => c != Category.FishStocks && c != Category.Buildings).ToArray();

	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel shopPopup;
	[HideInInspector]
	public iGUIButton shopCloseButton;
	[HideInInspector]
	public iGUIContainer shopCategories;
	[HideInInspector]
	public iGUIContainer shopItems;

	private const float CELL_HEIGHT = 60f;
	/// <summary>
	/// Starts as every category and Rods, so OnShow before any SetCategories call still opens a
	/// valid tab.
	/// </summary>
	private Category[] m_categories = AllCategories;
	private Category m_category = Category.Rods;

	public event Action<IDismissableDialog> Dismissed;

	public event Action<Building> BuildingSelected;

	public Category CurrentCategory { get { return m_category; } }

	public iGUIElement GetRootElement()
	{
		return GetComponent<iGUIElement>();
	}

	public void OnShow()
	{
		ShowCategory(m_category);
	}

	public void OnHide()
	{
	}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(shopCloseButton, caller => Close());
		SetCategories(AllCategories);
		// Paired with the unsubscribe in OnDestroy, so a destroyed popup is no longer redrawn on
		// profile changes.
		GameEventsManager.SharedInstance.UserProfileWasUpdated += ProfileUpdated;
	}

	void OnDestroy()
	{
		GameEventsManager.SharedInstance.UserProfileWasUpdated -= ProfileUpdated;
	}

	/// <summary>
	/// The cells follow the profile (balance, locks, owned items).
	/// </summary>
	private void ProfileUpdated(ZennoNix.UserProfile.UPProfile profile)
	{
		ShowCategory(m_category);
	}

	/// <summary>
	/// The tabs the shop offers; the open one stays if it is among them.
	/// </summary>
	public void SetCategories(Category[] categories)
	{
		m_categories = categories;
		// Clearing first makes the tab count start at zero, so the first tab sits at y = 0 and the
		// third at y = 60.
		shopCategories.removeAll();
		foreach (var category in categories)
		{
			var tab = shopCategories.addElement<iGUIButton>(new Rect(0, shopCategories.items.Length * 30f, 1, 30f));
			tab.name = "shop " + category;
			// The key is built from the upper-cased enum name, e.g. ReelsAndLines gives
			// IDS_SHOP_CATEGORY_REELSANDLINES.
			tab.label.text = Localization.Translate("IDS_SHOP_CATEGORY_" + category.ToString().ToUpperInvariant());
			// A copy made inside the loop, so each tab's lambda keeps its own category.
			var tabCategory = category;
			iGUIButtonActionWrapper.WrapButtonClickCallback(tab, caller => ShowCategory(tabCategory));
		}
		// If the open category is not offered (Buildings after switching to visitor tabs), the
		// first tab opens instead; an empty array throws at categories[0].
		ShowCategory(Array.IndexOf(categories, m_category) >= 0 ? m_category : categories[0]);
	}

	public void ShowConsumables()
	{
		ShowCategory(Category.Food);
	}

	public void ShowResources()
	{
		ShowCategory(Category.Resources);
	}

	public void ShowCategory(Category category)
	{
		m_category = category;
		shopItems.removeAll();
		foreach (var cell in CreateCells(category))
		{
			var shopCell = cell as IShopItemCellController;
			if (shopCell != null)
			{
				// Both kinds of shortage lead to the Resources tab, where the packs are sold.
				shopCell.NotEnoughMoney += ShowResources;
				shopCell.NotEnoughCoins += ShowResources;
			}
			var buildingCell = cell as BuildingShopCellController;
			if (buildingCell != null)
			{
				// Assigned, not added, so each building cell has exactly this one handler.
				buildingCell.BuyBuildingClicked = SelectBuilding;
			}
			var itemCell = SmartPrefab<iGUISmartPrefab_ItemObject>.Create(shopItems);
			// The offset is the item count minus one; once Create has added the cell to shopItems,
			// this gives the cell its own row, e.g. the third cell at y = 120.
			itemCell.GuiElement.setPositionAndSize(new Rect(0, (shopItems.items.Length - 1) * CELL_HEIGHT, 1, CELL_HEIGHT));
			cell.SetupItemCell(itemCell);
		}
	}

	/// <summary>
	/// Returns a lazy query over the catalog, so the items are read when ShowCategory enumerates
	/// it.
	/// </summary>
	private static IEnumerable<IItemCellController> CreateCells(Category category)
	{
		var items = CatalogManager.Shared.InventoryManager.GetAllItems();
		switch (category)
		{
			case Category.Rods: return items.OfType<Rod>().Select(i => (IItemCellController)new RodShopCellController(i));
			case Category.ReelsAndLines: return items.OfType<ReelAndLine>().Select(i => (IItemCellController)new ReelAndLineShopCellController(i));
			case Category.Lures: return items.OfType<Lure>().Select(i => (IItemCellController)new LureShopCellController(i));
			case Category.Baits: return items.OfType<Baits>().Select(i => (IItemCellController)new BaitsShopCellController(i));
			case Category.FishFood: return items.OfType<FishFood>().Select(i => (IItemCellController)new FishFoodShopCellController(i));
			// The Food tab lists food first, then drinks.
			case Category.Food: return items.OfType<Food>().Select(i => (IItemCellController)new FoodShopCellController(i))
				.Concat(items.OfType<Drink>().Select(i => (IItemCellController)new DrinkShopCellController(i)));
			case Category.FishFinders: return items.OfType<FishFinder>().Select(i => (IItemCellController)new FishFinderShopCellController(i));
			case Category.Clothes: return items.OfType<Cloth>().Select(i => (IItemCellController)new ClothesShopCellController(i));
			case Category.Transport: return items.OfType<Transport>().Select(i => (IItemCellController)new TransportShopCellController(i));
			case Category.Support: return items.OfType<Support>().Select(i => (IItemCellController)new SupportShopCellController(i));
			case Category.FishStocks:
				// Only species with a buying price are offered as stock.
				return CatalogManager.Shared.FishSpeciesManager.GetAllFishSpecies().Where(s => s.XmlModel.BuyingPrice != null)
					.Select(s => (IItemCellController)new FishStockShopCellController(s));
			case Category.Buildings:
				return CatalogManager.Shared.BuildingManager.GetAllBuildings().Select(b => (IItemCellController)new BuildingShopCellController(b));
			// Resources and any other value fall through to the resource packs.
			default:
				return ResourcePacks().Select(p => (IItemCellController)new ResourcePackShopCellController(p));
		}
	}

	/// <summary>
	/// The packs the shop sells, priced in shiners; shiners themselves are bought in the store.
	/// </summary>
	private static ResourcePack[] ResourcePacks()
	{
		// A new array on each call, so each redraw gets fresh pack objects.
		return new ResourcePack[] {
			new CoinsPack(1000, 10, Currency.Money),
			new CoinsPack(5000, 45, Currency.Money),
			new ExperiencePack(100, 10, Currency.Money),
			new ReputationPack(10, 15, Currency.Money),
		};
	}

	private void SelectBuilding(Building building)
	{
		// Raised only when someone listens; with no subscriber a building click does nothing.
		if (BuildingSelected != null)
		{
			BuildingSelected(building);
		}
	}

	private void Close()
	{
		if (Dismissed != null)
		{
			Dismissed(this);
		}
	}
}
