using System;
using System.Linq;
using iGUI;
using UnityEngine;
using ZennoNix.Catalog;
using Debug = IxleNor.Debug;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The inventory part of the profile: buying, selling, using, equipping and fixing items, the
	/// caught fish and fish stocks, and rewards.
	/// </summary>
	public class UserProfileInventoryManager
	{
		private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(UserProfileInventoryManager));

		// Items sell for half of their price, fixing costs a quarter of it.
		public const float SELL_PRICE_PART = 0.5f;
		public const float FIX_PRICE_PART = 0.25f;

		private UserProfileManager m_manager;

		public UserProfileInventoryManager(UserProfileManager manager)
		{
			m_manager = manager;
		}

		public UPProfile Profile { get; set; }

		#region queries

		public bool IsItemEquipped(IUPEquippableItem item)
		{
			UPEquippedItems equipped = Profile.EquippedItems;
			return item != null && (item == equipped.Rod || item == equipped.Reel || item == equipped.Baits || item == equipped.Lure || item == equipped.FishFinder);
		}

		public bool HaveItemOfClass<T>() where T : BaseInventoryItem
		{
			return Profile.Items.Objects.Any(x => x.BaseItemType is T);
		}

		public bool HaveItemOfType(BaseInventoryItem item)
		{
			return Profile.Items.Objects.Any(x => x.BaseItemType == item);
		}

		public bool HaveFishInInventory(FishSpecies species)
		{
			return GetFishFromInventory(species) != null;
		}

		public UPFish GetFishFromInventory(FishSpecies species)
		{
			return Profile.Fishes.Objects.FirstOrDefault(x => x.Species == species);
		}

		/// <summary>
		/// Baits and lures are priced per pack of Number pieces, everything else per piece.
		/// </summary>
		private static int GetPackSize(BaseInventoryItem item)
		{
			int size = 1;
			if (item is Baits) size = ((Baits)item).XmlModel.Number;
			else if (item is Lure) size = ((Lure)item).XmlModel.Number;
			return Math.Max(size, 1);
		}

		private static float GetPartOfPrice(BaseInventoryItem item, float part, int count, out Currency currency)
		{
			int cost;
			UserProfileResourcesHelper.ExtractCost(item.Cost.XmlModel, out cost, out currency);
			return cost * part * count / GetPackSize(item);
		}

		/// <summary>
		/// Rounded down, so a piece never sells for more than half its price.
		/// </summary>
		public void GetSellPrice(UPBaseItem item, int count, out int price, out Currency currency)
		{
			price = Mathf.FloorToInt(GetPartOfPrice(item.BaseItemType, SELL_PRICE_PART, count, out currency));
		}

		public void GetFixPrice(UPBaseItem item, out int price, out Currency currency)
		{
			price = Mathf.CeilToInt(GetPartOfPrice(item.BaseItemType, FIX_PRICE_PART, 1, out currency));
		}

		/// <summary>
		/// A fish sells for the price the catch screen gave it (MiscLogicHelper, rounded down); Roe,
		/// set on every kept fish, is not the hard roe that raises that price.
		/// </summary>
		public void GetSellPrice(UPFish fish, out int price, out Currency currency)
		{
			price = Mathf.FloorToInt(MiscLogicHelper.GetFishSellPrice(fish.Species, fish.Weight, false));
			currency = Currency.Coins;
		}

		/// <summary>
		/// A fish of a stock sells as a fish of the species' mean weight.
		/// </summary>
		public void GetSellPrice(UPLargeStockOfFishes stock, int count, out int price, out Currency currency)
		{
			price = Mathf.FloorToInt(MiscLogicHelper.GetFishSellPrice(stock.Species, MiscLogicHelper.GetSpecieMeanWeight(stock.Species), false)) * count;
			currency = Currency.Coins;
		}

		#endregion

		#region adding

		/// <summary>
		/// Adds count pieces of a catalog item: countable items join the stack of their kind,
		/// others come as count new items. Returns the last item touched.
		/// </summary>
		public UPBaseItem AddItem(BaseInventoryItem type, int count)
		{
			UPBaseItem item = null;
			for (int added = 0; added < count; )
			{
				item = Profile.Items.Objects.FirstOrDefault(x => x is IUPCountableItem && x.BaseItemType == type);
				if (item == null)
				{
					item = UPBaseItem.Create(type);
					Profile.Items.AddObject(item);
					if (item is IUPCountableItem)
					{
						((IUPCountableItem)item).Amount = 0;
					}
				}
				if (item is IUPCountableItem)
				{
					((IUPCountableItem)item).Amount += count - added;
					added = count;
				}
				else
				{
					added++;
				}
			}
			if (type is TournamentInvitation)
			{
				GameEventsManager.SharedInstance.OnInvitationWasReceived((TournamentInvitation)type);
			}
			AutoEquip(item);
			m_manager.UpdateProfile();
			return item;
		}

		/// <summary>
		/// Stocks of one species add up.
		/// </summary>
		public void AddItem(UPLargeStockOfFishes fishStock)
		{
			UPLargeStockOfFishes stock = Profile.FishStocks.GetObjectByIdentifier(fishStock.Identifier);
			if (stock != null)
			{
				stock.Count += fishStock.Count;
			}
			else
			{
				Profile.FishStocks.AddObject(fishStock);
			}
			m_manager.BeginUpdate();
			GameEventsManager.SharedInstance.OnReceviedLargeStockOfFishes(fishStock);
			m_manager.EndUpdate();
		}

		/// <summary>
		/// Gear goes straight into an empty slot of its kind.
		/// </summary>
		private void AutoEquip(UPBaseItem item)
		{
			UPEquippedItems equipped = Profile.EquippedItems;
			if (item is UPRod && equipped.Rod == null && !((UPRod)item).Broken) equipped.Rod = (UPRod)item;
			else if (item is UPReelAndLine && equipped.Reel == null && !((UPReelAndLine)item).Broken) equipped.Reel = (UPReelAndLine)item;
			else if (item is UPBaits && equipped.Baits == null && equipped.Lure == null) equipped.Baits = (UPBaits)item;
			else if (item is UPLure && equipped.Baits == null && equipped.Lure == null) equipped.Lure = (UPLure)item;
		}

		#endregion

		#region buying

		public void BuyItem(BaseInventoryItem item)
		{
			BuyItem(item, 1);
		}

		/// <summary>
		/// Buys count packs (baits and lures come in packs of Number) at the catalog price.
		/// </summary>
		public void BuyItem(BaseInventoryItem item, int count)
		{
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins(Profile, item.Cost.XmlModel, count);
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.DeductCost(Profile, item.Cost.XmlModel, count);
			UPBaseItem bought = AddItem(item, count * GetPackSize(item));
			GameEventsManager.SharedInstance.OnInventoryWasBought(bought);
			m_manager.EndUpdate();
		}

		/// <summary>
		/// Buys a stock of fish of a species at its buying price.
		/// </summary>
		public void BuyItem(FishSpecies species)
		{
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins(Profile, species.XmlModel.BuyingPrice.Cost, 1);
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.DeductCost(Profile, species.XmlModel.BuyingPrice.Cost, 1);
			GameEventsManager.SharedInstance.OnFishSpeciesWasBought(species);
			AddItem(new UPLargeStockOfFishes(species));
			m_manager.EndUpdate();
		}

		#endregion

		#region selling

		/// <summary>
		/// Sells one piece of a countable item, or the whole item.
		/// </summary>
		public void SellItem(UPBaseItem item)
		{
			SellPieces(item, 1);
		}

		public void SellAll(UPBaseItem item)
		{
			IUPCountableItem countable = item as IUPCountableItem;
			SellPieces(item, countable != null ? countable.Amount : 1);
		}

		private void SellPieces(UPBaseItem item, int count)
		{
			int price;
			Currency currency;
			GetSellPrice(item, count, out price, out currency);
			IUPCountableItem countable = item as IUPCountableItem;
			if (countable != null && countable.Amount > count)
			{
				countable.Amount -= count;
			}
			else
			{
				RemoveItem(item);
			}
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.AppendCost(Profile, price, currency);
			GameEventsManager.SharedInstance.OnInventoryWasSold(item, price, currency);
			m_manager.EndUpdate();
		}

		public void SellItem(UPFish fish)
		{
			int price;
			Currency currency;
			GetSellPrice(fish, out price, out currency);
			Profile.Fishes.RemoveObject(fish);
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.AppendCost(Profile, price, currency);
			GameEventsManager.SharedInstance.OnFishWereSold(fish, price, currency);
			m_manager.EndUpdate();
		}

		public void SellItem(UPLargeStockOfFishes stock, int count)
		{
			count = Math.Min(count, stock.Count);
			int price;
			Currency currency;
			GetSellPrice(stock, count, out price, out currency);
			stock.Count -= count;
			if (stock.Count <= 0)
			{
				Profile.FishStocks.RemoveObject(stock);
			}
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.AppendCost(Profile, price, currency);
			GameEventsManager.SharedInstance.OnLargeStockOfFishWereSold(stock, price, currency);
			m_manager.EndUpdate();
		}

		private void RemoveItem(UPBaseItem item)
		{
			if (item is IUPEquippableItem && IsItemEquipped((IUPEquippableItem)item))
			{
				UnequipSlot(item);
			}
			Profile.Items.RemoveObject(item);
		}

		#endregion

		#region using

		/// <summary>
		/// Food restores energy and drink stamina, each by its bonus; one piece is used up.
		/// </summary>
		public void UseItem(UPBaseItem item)
		{
			Debug.Assert(item is IUPConsumableItem, "Item can not be used", "item: {0}", item);
			m_manager.BeginUpdate();
			if (item.BaseItemType is Food)
			{
				m_manager.Resource.ChangeEnergy(((Food)item.BaseItemType).XmlModel.EnergyBonus);
				GameEventsManager.SharedInstance.OnEnergyWasRestored();
			}
			else if (item.BaseItemType is Drink)
			{
				m_manager.Resource.ChangeStamina(((Drink)item.BaseItemType).XmlModel.StaminaBonus);
			}
			IUPCountableItem countable = item as IUPCountableItem;
			if (countable != null && countable.Amount > 1)
			{
				countable.Amount -= 1;
			}
			else
			{
				RemoveItem(item);
			}
			m_manager.EndUpdate();
		}

		public void EquipItem(IUPEquippableItem item)
		{
			UPEquippedItems equipped = Profile.EquippedItems;
			if (item is UPRod) equipped.Rod = (UPRod)item;
			else if (item is UPReelAndLine) equipped.Reel = (UPReelAndLine)item;
			else if (item is UPBaits) { equipped.Baits = (UPBaits)item; equipped.Lure = null; }
			else if (item is UPLure) { equipped.Lure = (UPLure)item; equipped.Baits = null; }
			else if (item is UPFishFinder) equipped.FishFinder = (UPFishFinder)item;
			m_manager.UpdateProfile();
		}

		public void UnequipItem(IUPEquippableItem item)
		{
			UnequipSlot(item);
			m_manager.UpdateProfile();
		}

		private void UnequipSlot(object item)
		{
			UPEquippedItems equipped = Profile.EquippedItems;
			if (item == equipped.Rod) equipped.Rod = null;
			if (item == equipped.Reel) equipped.Reel = null;
			if (item == equipped.Baits) equipped.Baits = null;
			if (item == equipped.Lure) equipped.Lure = null;
			if (item == equipped.FishFinder) equipped.FishFinder = null;
		}

		public void FixItem(UPBaseItem item)
		{
			int price;
			Currency currency;
			GetFixPrice(item, out price, out currency);
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins(Profile, price, currency);
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.DeductCost(Profile, price, currency);
			((IUPBrokenableItem)item).Broken = false;
			AutoEquip(item);
			GameEventsManager.SharedInstance.OnItemWasFixed();
			m_manager.EndUpdate();
		}

		public void BreakItem(UPBaseItem item)
		{
			IUPBrokenableItem brokenable = item as IUPBrokenableItem;
			if (brokenable != null)
			{
				brokenable.Broken = true;
				UnequipSlot(item);
				m_manager.UpdateProfile();
			}
		}

		#endregion

		#region rewards

		public void ReceiveReward(Reward reward)
		{
			ReceiveReward(reward, null);
		}

		/// <summary>
		/// Gives every part of a reward in one save; the event it came with, if any, is closed by
		/// that save.
		/// </summary>
		public void ReceiveReward(Reward reward, string eventId)
		{
			if (reward == null)
			{
				return;
			}
			LOG.Debug("ReceiveReward: " + reward);
			m_manager.BeginUpdate();
			var xml = reward.XmlModel;
			Profile.Coins += xml.Coins;
			Profile.Money += xml.Money;
			if (xml.Reputation > 0)
			{
				Profile.Reputation += xml.Reputation;
				GameEventsManager.SharedInstance.OnReputationWasRised(Profile.Reputation);
			}
			if (xml.Energy > 0) m_manager.Resource.ChangeEnergy(xml.Energy);
			if (xml.Stamina > 0) m_manager.Resource.ChangeStamina(xml.Stamina);
			if (xml.Expirience > 0) m_manager.Resource.AddExperience(xml.Expirience);
			foreach (Reward.InventoryItemEntry entry in reward.InventoryItems)
			{
				AddItem(entry.Item, entry.Count);
			}
			foreach (FishSpecies species in reward.FishSpecies)
			{
				AddItem(new UPLargeStockOfFishes(species));
			}
			if (eventId != null)
			{
				m_manager.UpdateProfile(new string[] { eventId });
			}
			m_manager.EndUpdate();
		}

		/// <summary>
		/// Takes back the shiners of a reward (a purchase the store took back).
		/// </summary>
		public void RemoveShinersReward(Reward reward)
		{
			Profile.Money = Math.Max(0, Profile.Money - reward.XmlModel.Money);
			m_manager.UpdateProfile();
		}

		public void ReceiveShinersReward(int shiners)
		{
			Profile.Money += shiners;
			m_manager.UpdateProfile();
		}

		#endregion
	}
}
