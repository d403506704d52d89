/*
 * Controllers that fill one inventory grid cell, and its popup sheets, for an item the user owns.
 * Display data comes from an IItemCellDataProvider, and commands go to the inventory in
 * UserProfileManager. SetupItemCell must run before SetupActionSheet or SetupDetailsSheet, because
 * both anchor their popup to the stored m_itemCell. The generic base tests the item against the
 * equippable, countable, chargeable, brokenable and consumable interfaces to choose the cell's
 * look and to build fix, equip, use and sell commands. The typed subclasses pick a data provider
 * and override Use, CanUse or IsUnequipAllowed. Fish, fish-stock and fish-record items use
 * separate controllers.
 */
using System;
using log4net;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using UnityEngine;
using IxleNor;
using ZennoNix.Common;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Holds a short and a long text. The one-argument constructor uses the same text for both.
	/// </summary>
	public class AdditionalLockReason {
		public string ShortDescription { get; private set; }
		public string LongDescription { get; private set; }

		public AdditionalLockReason(string description) : this(description, description) {
		}
		public AdditionalLockReason(string shortDescription, string longDescription) {
			ShortDescription = shortDescription;
			LongDescription = longDescription;
		}
	}

	/// <summary>
	/// Drives a cell for any UPBaseItem. Both the cell's look and the action sheet's buttons are
	/// derived from which item interfaces m_data implements.
	/// </summary>
	public class BaseInventoryItemCellController<T>: IItemCellController, IInventoryItemCellController where T : UPBaseItem {
		static readonly ILog LOG = LogManager.GetLogger(typeof(BaseInventoryItemCellController<T>));

		/// <summary>
		/// Null until SetupItemCell stores it. SetupDetailsSheet and SetupActionSheet read it to
		/// position their popups.
		/// </summary>
		protected iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> m_itemCell;
		protected T m_data;
		protected IItemCellDataProvider m_dataProvider;
		/// <summary>
		/// When null, Sell and SellAll act at once, with no confirmation dialog.
		/// </summary>
		protected MessagesGUIContainer m_messages;
		
		public BaseInventoryItemCellController (T item, IItemCellDataProvider dataProvider, MessagesGUIContainer messages) {
			m_data = item;
			m_dataProvider = dataProvider;
			m_messages = messages;
		}

		//To show hint
		public event Action ManipulateClicked;

		/// <summary>
		/// Raised through the get-more-money-or-coins button, which the Fix command adds when the
		/// user cannot afford the repair.
		/// </summary>
		public event Action NotEnoughMoney;
		public event Action NotEnoughCoins;

		#region ItemCell interface

		public object GetData() {
			return m_data;
		}

		/// <summary>
		/// Fills name, params and image from the data provider, then sets the color, icon and main
		/// button from the item's interfaces. Every button and the cell tap are wired to this
		/// controller's methods.
		/// </summary>
		public void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell) {
			m_itemCell = itemCell;

			itemCell.Script.SetItemName(m_dataProvider.GetName());
			itemCell.Script.SetItemParams(m_dataProvider.GetParams());
			// An image asset takes precedence; the provider's texture is used only when there is
			// no asset.
			ZennoNix.Catalog.XMLModel.Asset imageAsset = m_dataProvider.GetImageAsset();
			if (imageAsset != null) {
				itemCell.Script.SetItemImage(imageAsset);
			} else {
				itemCell.Script.SetItemImage(m_dataProvider.GetImageTexture());
			}

			IUPEquippableItem equippableItem = m_data as IUPEquippableItem;
			bool isUEquipped = false;
			if (equippableItem != null) {
				if (GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.IsItemEquipped(equippableItem)) {
					isUEquipped = true;
				}
			}
			// Equipped items get a yellow background. All other items, including items that cannot
			// be equipped, get green.
			if (isUEquipped) {
				itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Yellow);
			} else {
				itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Green);
			}

			IUPCountableItem countableItem = m_data as IUPCountableItem;
			// -1 means the item is not countable. The chargeable percent below uses the same
			// marker.
			int amount = -1;
			if (countableItem != null) {
				amount = countableItem.Amount;
			}
			IUPChargableItem chargableItem = m_data as IUPChargableItem;
			int chargePercent = -1;
			if (chargableItem != null) {
				// Example: Charge 37 and MaxCharge 40 give 100 * 37 / 40 = 92.5, rounded up to 93.
				// A charge above the maximum is shown as 100.
				int computedCharge = Mathf.CeilToInt(100f * chargableItem.Charge / chargableItem.ChargableType.MaxCharge);
				chargePercent = Mathf.Min(computedCharge, 100);
			}

			IUPBrokenableItem brokenableItem = m_data as IUPBrokenableItem;
			bool isBroken = false;
			if (brokenableItem != null) {
				if (brokenableItem.Broken) {
					isBroken = true;
				}
			}

			// A broken item always gets the red "broken" button and the broken icon, whatever its
			// amount or charge.
			if (isBroken) {
				itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.Broken);
				string title = Localization.Translate("IDS_BUTTON_BROKEN");
				itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Red, title, new Action(OnManipulateClicked));
			} else {
				if (m_dataProvider.DisplayCaviar()) {
					itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.Roe);
				} else {
					itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.None);
				}
				string button;
				// When an item is both countable and chargeable, the amount wins over the charge
				// percent.
				if (amount != -1) {
					button = Localization.Translate("IDS_BUTTON_USE_COUNTABLE", amount);
				} else if (chargePercent != -1) {
					button = Localization.Translate("IDS_BUTTON_USE_CHARGEABLE", chargePercent);
				} else {
					button = Localization.Translate("IDS_BUTTON_USE");
				}
				itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Blue, button, new Action(OnManipulateClicked));
			}

			if (!HasActions()) {
				itemCell.Script.SetNoButton();
			}

			// Tapping the cell itself opens the details sheet, separate from the action button.
			itemCell.Script.SetItemClickAction(new Action(ShowDetails));
		}

		/// <summary>
		/// The details popup is anchored to the cell's item-button rectangle.
		/// </summary>
		public virtual void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet) {
			ShopAndInventoryHelper.FillActionSheetWithDetailsAndShow(actionSheet.Script, m_dataProvider.GetDetails(), m_itemCell.Script.GetItemButtonAbsoluteRect());
		}
		#endregion

		private bool HasActions() {
			return true;
		}

		/// <summary>
		/// Throws NotSupportedException for items that are not equippable. It asserts that the item
		/// is not already equipped.
		/// </summary>
		protected virtual void Equip() {
			if (m_data is IUPEquippableItem) {
				IxleNor.Debug.Assert(!GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.IsItemEquipped((IUPEquippableItem)m_data), "#16993. Trying to equip already equiped item");
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.EquipItem((IUPEquippableItem)m_data);
			} else {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Throws NotSupportedException for items that are not equippable. It asserts that the item
		/// is currently equipped.
		/// </summary>
		protected virtual void UnEquip() {
			if (m_data is IUPEquippableItem) {
				IxleNor.Debug.Assert(m_data is IUPEquippableItem && GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.IsItemEquipped((IUPEquippableItem)m_data));
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.UnequipItem((IUPEquippableItem)m_data);
			} else {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Calls the inventory's FixItem and plays the fix sound. Items that cannot break throw
		/// NotSupportedException.
		/// </summary>
		protected virtual void Fix() {
			if (m_data is IUPBrokenableItem) {
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.FixItem(m_data);
				GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonFixItem);
			} else {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// With a message container, the sale runs only after the user confirms the yes/no alert,
		/// and "No" does nothing. Without one, the item is sold immediately. The sell sound plays
		/// only after a sale.
		/// </summary>
		protected virtual void Sell() {
			Action yesAction = delegate {
				LOG.Debug("yesAction");
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.SellItem(m_data);
				GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonSell);
			};

			if (m_messages != null) {
				LOG.Debug("m_messages != null");
				string message = Localization.Translate("IDS_DIALOG_ITEM_SELL_ALERT");
				m_messages.ShowYesNoAlert(message, yesAction, null);
			} else {
				LOG.Debug("m_messages == null");
				yesAction();
			}
		}

		/// <summary>
		/// Same flow as Sell, and the same alert text, but it calls the inventory's SellAll for
		/// this item.
		/// </summary>
		protected virtual void SellAll() {
			Action yesAction = delegate {
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.SellAll(m_data);
				GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonSell);
			};
			
			if (m_messages != null) {
				string message = Localization.Translate("IDS_DIALOG_ITEM_SELL_ALERT");
				m_messages.ShowYesNoAlert(message, yesAction, null);
			} else {
				yesAction();
			}
		}

		/// <summary>
		/// SetupActionSheet calls this for every IUPConsumableItem, so each consumable subclass
		/// must override it.
		/// </summary>
		protected virtual bool CanUse() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// When this is false, an equipped item gets an Equip button flagged false instead of an
		/// Unequip button.
		/// </summary>
		protected virtual bool IsUnequipAllowed() {
			// this is for fish finder
			return false;
		}

		/// <summary>
		/// Only the Use button built for consumables calls this, so consumable subclasses must
		/// override it.
		/// </summary>
		protected virtual void Use() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Clears the sheet, then adds buttons in this order: Fix for broken items, Equip or
		/// Unequip, Use for consumables, then one or two sell buttons. Every button callback
		/// dismisses the popup before it runs its command.
		/// </summary>
		public virtual void SetupActionSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet) {
			iGUISmartPrefab_ActionSheet popup = actionSheet.Script;

			UserProfileManager profileManager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
			popup.SetElementsCount(0);
			IUPBrokenableItem brokenableItem = m_data as IUPBrokenableItem;
			bool handled = false;

			// The Fix button shows the repair price and currency, with a flag for whether the user
			// has enough. When they don't, an extra button is added that raises NotEnoughMoney or
			// NotEnoughCoins.
			if (brokenableItem != null) {
				if (brokenableItem.Broken) {
					handled = true;
					int price;
					iGUI.Currency currency;
					profileManager.Inventory.GetFixPrice(m_data, out price, out currency);
					bool haveMoneyOrCoins = profileManager.Resource.HaveEnoughMoneyOrCoins(price, currency);
					string title = Localization.Translate("IDS_BUTTON_FIX");
					popup.AddButton(title, price.ToString(), currency, haveMoneyOrCoins, () => {
						popup.Dismiss();
						Fix();
					});
					if (!haveMoneyOrCoins) {
						ShopAndInventoryHelper.FillActionSheetWithGetMoreMoneyOrCoinsButton(popup, price, currency, OnNotEnoughMoney, OnNotEnoughCoins);
					}
				}
			}

			IUPEquippableItem equippableItem = m_data as IUPEquippableItem;
			if (equippableItem != null) {
				// Equip and Unequip get true for this flag only when no Fix button was added, so
				// on a broken item they pass false.
				bool anyCommandIsHighlighted = !handled;
				bool isEquipped = profileManager.Inventory.IsItemEquipped(equippableItem);
				if (isEquipped) {
					if (IsUnequipAllowed()) {
						string title = Localization.Translate("IDS_BUTTON_UNEQUIP");
						popup.AddButton(title, anyCommandIsHighlighted , () => {
							popup.Dismiss();
							UnEquip();
						});
					} else {
						// Show disabled "Equip" button
						string title = Localization.Translate("IDS_BUTTON_EQUIP");
						popup.AddButton(title, false, () => {
							popup.Dismiss();
							Equip();
						});
					}
				} else {
					string title = Localization.Translate("IDS_BUTTON_EQUIP");
					popup.AddButton(title, anyCommandIsHighlighted , () => {
						popup.Dismiss();
						Equip();
					});
				}
			}

			IUPConsumableItem consumableItem = m_data as IUPConsumableItem;
			if (consumableItem != null) {
				string title = Localization.Translate("IDS_BUTTON_USE");
				// The Use button's flag comes from the subclass's CanUse.
				popup.AddButton(title, CanUse(), () => {
					popup.Dismiss();
					Use();
				});
			}

			IUPCountableItem countableItem = m_data as IUPCountableItem;
			int amount = -1;
			if (countableItem != null) {
				amount = countableItem.Amount;
			}

			// Non-countable items (-1) and single items get one Sell button priced for one unit.
			// Larger stacks get "sell one" and "sell all". For example, with amount 5 the second
			// button shows the price returned for 5 units.
			if ( amount == -1 || amount == 1) {
				string title = Localization.Translate("IDS_BUTTON_SELL");
				int price;
				iGUI.Currency currency;
				profileManager.Inventory.GetSellPrice(m_data, 1, out price, out currency);
				popup.AddButton(title, "+" + price, currency, true, () => {
					popup.Dismiss();
					Sell();
				});
			} else {
				// Add sell x1
				{
					string title = Localization.Translate("IDS_BUTTON_SELL_ONE");
					int price;
					iGUI.Currency currency;
					profileManager.Inventory.GetSellPrice(m_data, 1, out price, out currency);
					popup.AddButton(title, "+" + price, currency, true, () => {
						popup.Dismiss();
						Sell();
					});

				}
				// Add sell all
				{
					string title = Localization.Translate("IDS_BUTTON_SELL_ALL");
					int price;
					iGUI.Currency currency;
					profileManager.Inventory.GetSellPrice(m_data, amount, out price, out currency);
					popup.AddButton(title, "+" + price, currency, true, () => {
						popup.Dismiss();
						SellAll();
					});
				}
			}

			// Sizes the sheet to its buttons, then places it at the cell's action-button
			// rectangle.
			popup.AutoSize();
			popup.SetPosition(m_itemCell.Script.GetActionButtonAbsoluteRect());
		}

		/// <summary>
		/// The cell's main button calls this in both the broken and the normal state.
		/// </summary>
		private void OnManipulateClicked() {
			if (ManipulateClicked != null) {
				ManipulateClicked();
			}
		}

		private void OnNotEnoughMoney() {
			if (NotEnoughMoney != null) {
				NotEnoughMoney();
			}
		}

		private void OnNotEnoughCoins() {
			if (NotEnoughCoins != null) {
				NotEnoughCoins();
			}
		}

		/// <summary>
		/// Each tap creates a new action-sheet popup and fills it with the item details.
		/// </summary>
		protected virtual void ShowDetails() {
			iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet = iGUI.PopupBase.Create<iGUISmartPrefab_ActionSheet>();
			SetupDetailsSheet(actionSheet);
		}
	}

	/// <summary>
	/// Each typed controller builds its data provider from the item's catalog type, cast with as.
	/// The baits provider also takes a false flag.
	/// </summary>
	public class BaitsInventoryCellController : BaseInventoryItemCellController<UPBaits> {
		public BaitsInventoryCellController (UPBaits item, MessagesGUIContainer messages)
			: base(item, new BaitsDataProvider(item.BaseItemType as Baits, false), messages) {
		}
	}

	public class ClothesInventoryCellController : BaseInventoryItemCellController<UPCloth> {
		public ClothesInventoryCellController (UPCloth item, MessagesGUIContainer messages)
			: base(item, new ClothesDataProvider(item.BaseItemType as Cloth), messages) {
		}
	}
	
	public class DrinkInventoryCellController : BaseInventoryItemCellController<UPDrink> {
		public DrinkInventoryCellController (UPDrink item, MessagesGUIContainer messages)
			: base(item, new DrinkDataProvider(item.BaseItemType as Drink), messages) {
		}

		protected override void Use() {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.UseItem(m_data);
		}

		/// <summary>
		/// Usable when the drink gives no stamina bonus (bonus &lt;= 0) or stamina is below its
		/// maximum. A drink with bonus 10 is disabled at full stamina.
		/// </summary>
		protected override bool CanUse() {
			return (m_data.BaseItemType as Drink).XmlModel.StaminaBonus <= 0 || !GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.IsStaminaAtMax(); 
		}
	}

	public class FishFinderInventoryCellController : BaseInventoryItemCellController<UPFishFinder> {
		public FishFinderInventoryCellController (UPFishFinder item, MessagesGUIContainer messages)
			: base(item, new FishFinderDataProvider(item.BaseItemType as FishFinder), messages) {
		}

		/// <summary>
		/// Allows the Unequip button when a fish finder is equipped.
		/// </summary>
		protected override bool IsUnequipAllowed() {
			return true;
		}
	}

	public class FishFoodInventoryCellController : BaseInventoryItemCellController<UPFishFood> {
		public FishFoodInventoryCellController (UPFishFood item, MessagesGUIContainer messages)
			: base(item, new FishFoodDataProvider(item.BaseItemType as FishFood), messages) {
		}

		/// <summary>
		/// Spends the chum in the current location through UserProfileManager instead of the
		/// inventory's UseItem.
		/// </summary>
		protected override void Use() {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UseChumInCurrentLocation(m_data);
		}

		/// <summary>
		/// Chum can be used only while the user is in a location.
		/// </summary>
		protected override bool CanUse() {
			return GameObjectGameSingleton<UserProfileManager>.GetInstance().IsInLocation();
		}
	}

	public class FoodInventoryCellController : BaseInventoryItemCellController<UPFood> {
		public FoodInventoryCellController (UPFood item, MessagesGUIContainer messages)
			: base(item, new FoodDataProvider(item.BaseItemType as Food), messages) {
		}

		protected override void Use() {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.UseItem(m_data);
		}

		/// <summary>
		/// Same rule as drinks, applied to the energy bonus and energy maximum.
		/// </summary>
		protected override bool CanUse() {
			return (m_data.BaseItemType as Food).XmlModel.EnergyBonus <= 0 || !GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.IsEnergyAtMax();
		}
	}

	public class LureInventoryCellController : BaseInventoryItemCellController<UPLure> {
		public LureInventoryCellController (UPLure item, MessagesGUIContainer messages)
			: base(item, new LureDataProvider(item.BaseItemType as Lure), messages) {
		}
	}

	public class ReelAndLineInventoryCellController : BaseInventoryItemCellController<UPReelAndLine> {
		public ReelAndLineInventoryCellController (UPReelAndLine item, MessagesGUIContainer messages)
			: base(item, new ReelAndLineDataProvider(item.BaseItemType as ReelAndLine), messages) {
		}
	}

	public class RodInventoryCellController : BaseInventoryItemCellController<UPRod> {
		public RodInventoryCellController (UPRod item, MessagesGUIContainer messages)
			: base(item, new RodDataProvider(item.BaseItemType as Rod), messages) {
		}
	}

	public class SupportInventoryCellController : BaseInventoryItemCellController<UPSupport> {
		public SupportInventoryCellController (UPSupport item, MessagesGUIContainer messages)
			: base(item, new SupportDataProvider(item.BaseItemType as Support), messages) {
		}
	}

	public class TournamentInvitationInventoryCellController : BaseInventoryItemCellController<UPTournamentInvitation> {
		public TournamentInvitationInventoryCellController (UPTournamentInvitation item, MessagesGUIContainer messages)
			: base(item, new TournamentInvitationDataProvider(item.BaseItemType as TournamentInvitation), messages) {
		}
	}

	public class TransportInventoryCellController : BaseInventoryItemCellController<UPTransport> {
		public TransportInventoryCellController (UPTransport item, MessagesGUIContainer messages)
			: base(item, new TransportDataProvider(item.BaseItemType as Transport), messages) {
		}
	}

	/// <summary>
	/// The fish item is also its own data provider.
	/// </summary>
	public class FishInventoryCellController : CustomInventoryItemCellController<FishInventoryItem> {
		public FishInventoryCellController(FishInventoryItem item)
			: base(item, item /* acts as a data provider */) {
		}

		/// <summary>
		/// Occurs when Use Fish button is pressed
		/// </summary>
		public event Action<UPFish> UseFishClicked;
		
		#region implemented abstract members of CustomInventoryItemCellController
		/// <summary>
		/// Sells the fish at once, with no confirmation, and plays the sell sound.
		/// </summary>
		protected override void Sell () {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.SellItem(m_data.Fish);
			GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonSell);
		}		
		/// <summary>
		/// Hands the fish to UseFishClicked subscribers; with none, pressing the button does
		/// nothing.
		/// </summary>
		protected override void Use () {
			if (UseFishClicked != null) {
				UseFishClicked(m_data.Fish);
			}
		}
		#endregion

	}

	/// <summary>
	/// Cell for a fish record. It has no action button, and its action sheet closes as soon as it
	/// is set up.
	/// </summary>
	public class FishRecordInventoryCellController : IItemCellController, IInventoryItemCellController {
		
		protected iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> m_itemCell;
		protected FishRecordInventoryItem m_data;
		protected IItemCellDataProvider m_dataProvider;
		iGUISmartPrefab_ItemObject.BackColor m_backColor;
		
		public FishRecordInventoryCellController (FishRecordInventoryItem item) {
			m_data = item;
			m_dataProvider = item;
			// The background is chosen once: violet for a unique species, green otherwise.
			m_backColor = item.FishStats.Species.IsUnique ? iGUISmartPrefab_ItemObject.BackColor.Violet : iGUISmartPrefab_ItemObject.BackColor.Green;
		}
		
		//Used for inventory hints
		public event Action ManipulateClicked;
		public event Action NotEnoughMoney;
		public event Action NotEnoughCoins;
		
		#region ItemCell interface
		public object GetData() {
			return m_data;
		}
		
		public void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell) {
			m_itemCell = itemCell;
			
			itemCell.Script.SetItemName(m_dataProvider.GetName());
			itemCell.Script.SetItemParams(m_dataProvider.GetParams());
			// Uses only the image asset, with no texture fallback.
			itemCell.Script.SetItemImage(m_dataProvider.GetImageAsset());
			itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.None);
			itemCell.Script.SetBackColor(m_backColor);
			itemCell.Script.SetNoButton();
			itemCell.Script.SetItemClickAction(new Action(ShowDetails));
		}
		
		public void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet) {
			ShopAndInventoryHelper.FillActionSheetWithDetailsAndShow(actionSheet.Script, m_dataProvider.GetDetails(), m_itemCell.Script.GetItemButtonAbsoluteRect());
		}
		#endregion

		public void SetupActionSheet (iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet) {
			// Fish records have no commands, so the sheet is dismissed immediately.
			actionSheet.Script.Dismiss ();
		}
		
		private void OnManipulateClicked() {
			if (ManipulateClicked != null) {
				ManipulateClicked();
			}
		}
		
		private void OnNotEnoughMoney() {
			if (NotEnoughMoney != null) {
				NotEnoughMoney();
			}
		}
		
		private void OnNotEnoughCoins() {
			if (NotEnoughCoins != null) {
				NotEnoughCoins();
			}
		}
		
		protected virtual void ShowDetails() {
			iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet = iGUI.PopupBase.Create<iGUISmartPrefab_ActionSheet>();
			SetupDetailsSheet(actionSheet);
		}
	}

	public class FishStockInventoryCellController : CustomInventoryItemCellController<FishStockInventoryItem> {
		public FishStockInventoryCellController(FishStockInventoryItem item)
			: base(item, item /* acts as a data provider */) {
		}
		
		/// <summary>
		/// Occurs when Use Fish button is pressed
		/// </summary>
		public event Action<UPLargeStockOfFishes> UseFishStockClicked;
		
		#region implemented abstract members of CustomInventoryItemCellController
		/// <summary>
		/// Sells a single fish from the stock, with no confirmation.
		/// </summary>
		protected override void Sell () {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.SellItem (m_data.FishStock, 1);
			GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound (AudioManager.Effects.ButtonSell);
		}
		
		/// <summary>
		/// Sells the whole stock, passing fish.Count as the amount, with no confirmation.
		/// </summary>
		protected override void SellAll () {
			UPLargeStockOfFishes fish = m_data.FishStock;
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.SellItem (fish, fish.Count);
			GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound (AudioManager.Effects.ButtonSell);
		}		
		/// <summary>
		/// Hands the stock to UseFishStockClicked subscribers; with none, nothing happens.
		/// </summary>
		protected override void Use () {
			if (UseFishStockClicked != null) {
				UseFishStockClicked(m_data.FishStock);
			}
		}
		#endregion
		
	}
}
