/*
 * Manages the buildings of the profile given to Init, spread over the field map and each owned
 * lake. Catalog slots are matched to the player's map that holds them, field first. A slot is
 * usable when its type fits, nothing stands on it and no growing plant blocks it. Changes that
 * touch resources go between the manager's BeginUpdate and EndUpdate, while moves and swaps call
 * UpdateProfile.
 */
using System;
using System.Linq;
using iGUI;
using UnityEngine;
using ZennoNix.Catalog;
using Debug = IxleNor.Debug;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The buildings on the player's field and lakes: building, moving, swapping and selling them,
	/// and which slots they may use.
	/// </summary>
	public class UserProfileBuildingsManager
	{
		// A sold building returns half of its price.
		public const float SELL_PRICE_PART = 0.5f;

		/// <summary>
		/// Owner whose BeginUpdate, EndUpdate or UpdateProfile calls close each change below.
		/// </summary>
		private UserProfileManager m_manager;

		public UserProfileBuildingsManager(UserProfileManager manager)
		{
			m_manager = manager;
		}

		public UPProfile Profile { get; private set; }

		/// <summary>
		/// Must run before any instance method; after Reset, Profile stays null until Init runs
		/// again.
		/// </summary>
		public void Init(UPProfile profile)
		{
			Profile = profile;
		}

		public void Reset()
		{
			Profile = null;
		}

		/// <summary>
		/// Field buildings come first, then each lake's buildings in lake order.
		/// </summary>
		public static UPBuilding[] GetAllBuildingsFromProfile(UPProfile profile)
		{
			return profile.Field.Buildings.Objects.Concat(profile.Lakes.Objects.SelectMany(x => x.Buildings.Objects)).ToArray();
		}

		public bool HaveBuildingOfType(Building building)
		{
			return GetAllBuildingsFromProfile(Profile).Any(x => x.Type == building);
		}

		public UPLake GetLakeOfBuilding(UPBuilding building)
		{
			// Null when the building is on the field, which GetMapOf relies on.
			return Profile.Lakes.Objects.FirstOrDefault(x => x.Buildings.Objects.Contains(building));
		}

		/// <summary>
		/// The player's map holding the catalog slot (the field, or an owned lake), or null.
		/// </summary>
		private UPBaseMap GetMapOfSlot(BuildingSlot slot, out BaseMap mapInfo)
		{
			mapInfo = CatalogManager.Shared.PlayerSiteManager.FieldMap;
			if (mapInfo.GetAllBuildingSlots().Contains(slot))
			{
				return Profile.Field;
			}
			foreach (UPLake lake in Profile.Lakes.Objects)
			{
				mapInfo = lake.LakeDescription;
				if (mapInfo.GetAllBuildingSlots().Contains(slot))
				{
					return lake;
				}
			}
			// The slot is on no owned map, for example a slot of a lake the player lacks, so both
			// outputs are null.
			mapInfo = null;
			return null;
		}

		private UPBuilding GetBuildingOnSlot(UPBaseMap map, BuildingSlot slot)
		{
			// Buildings are matched by slot index within one map, so the same index on another map
			// does not clash.
			return map.Buildings.Objects.FirstOrDefault(x => x.SlotIndex == slot.XmlModel.Index);
		}

		/// <summary>
		/// A slot is blocked while a plant grows on a plant slot that covers it.
		/// </summary>
		public bool IsSlotBlocked(BuildingSlot slot)
		{
			BaseMap mapInfo;
			UPBaseMap map = GetMapOfSlot(slot, out mapInfo);
			if (map == null)
			{
				return false;
			}
			// Plants are found by their plant slot index as text, the form that UPPlant uses as
			// its Identifier.
			return mapInfo.PlantSlots.Any(plantSlot => map.Plants.IsObjectExists(plantSlot.XmlModel.Index.ToString()) && plantSlot.BlockedBuildingSlots.Contains(slot));
		}

		private bool IsSlotFreeFor(BuildingSlot slot, Building building)
		{
			BaseMap mapInfo;
			UPBaseMap map = GetMapOfSlot(slot, out mapInfo);
			return map != null && building.BuildingSlotTypes.Contains(slot.SlotType) && GetBuildingOnSlot(map, slot) == null && !IsSlotBlocked(slot);
		}

		/// <summary>
		/// Whether a free, unblocked slot of a fitting type exists on the field or an owned lake.
		/// </summary>
		public bool AreThereValidEmptySlotsForBuilding(Building building)
		{
			// Only the field and owned lakes count, and each of their slots is checked through
			// IsSlotFreeFor.
			var slots = CatalogManager.Shared.PlayerSiteManager.FieldMap.GetAllBuildingSlots()
				.Concat(Profile.Lakes.Objects.SelectMany(x => x.LakeDescription.GetAllBuildingSlots()));
			return slots.Any(slot => IsSlotFreeFor(slot, building));
		}

		public UPBuilding BuyBuilding(Building building, BuildingSlot slot)
		{
			Debug.Assert(IsSlotFreeFor(slot, building), "Slot can not take the building", "building: {0}, slot: {1}", building, slot);
			UserProfileResourcesHelper.AssertHaveEnoughMoneyOrCoins(Profile, building.Cost.XmlModel, 1);
			BaseMap mapInfo;
			UPBaseMap map = GetMapOfSlot(slot, out mapInfo);
			// Placed at the slot's index and stamped with the current time.
			UPBuilding state = new UPBuilding(building, slot.XmlModel.Index, MainTimer.Now);
			m_manager.BeginUpdate();
			UserProfileResourcesHelper.DeductCost(Profile, building.Cost.XmlModel, 1);
			map.Buildings.AddObject(state);
			GameEventsManager.SharedInstance.OnBuildingWasBuilt(building);
			m_manager.EndUpdate();
			return state;
		}

		public void MoveBuilding(UPBuilding building, BuildingSlot destination)
		{
			BaseMap mapInfo;
			UPBaseMap target = GetMapOfSlot(destination, out mapInfo);
			// Only the destination's existence and emptiness are asserted here.
			Debug.Assert(target != null && GetBuildingOnSlot(target, destination) == null, "Destination slot is not free", "slot: {0}", destination);
			// The building leaves its current map before SlotIndex changes; GetMapOf finds that
			// map by membership, not by index.
			GetMapOf(building).Buildings.RemoveObject(building);
			building.SlotIndex = destination.XmlModel.Index;
			target.Buildings.AddObject(building);
			m_manager.UpdateProfile();
		}

		public void SwapBuildings(UPBuilding first, UPBuilding second)
		{
			UPBaseMap firstMap = GetMapOf(first);
			UPBaseMap secondMap = GetMapOf(second);
			// Both buildings leave their maps before the indexes swap, then each goes to the
			// other's map. Example: first on field slot 3 and second on lake slot 7 end as first
			// on lake slot 7 and second on field slot 3.
			firstMap.Buildings.RemoveObject(first);
			secondMap.Buildings.RemoveObject(second);
			int firstSlot = first.SlotIndex;
			first.SlotIndex = second.SlotIndex;
			second.SlotIndex = firstSlot;
			secondMap.Buildings.AddObject(first);
			firstMap.Buildings.AddObject(second);
			m_manager.UpdateProfile();
		}

		public void SellBuilding(UPBuilding building)
		{
			int price;
			Currency currency;
			UserProfileResourcesHelper.ExtractCost(building.Type.Cost.XmlModel, out price, out currency);
			// Half the price rounded down, in the same currency; for example, 125 coins sells for
			// 62.
			price = Mathf.FloorToInt(price * SELL_PRICE_PART);
			m_manager.BeginUpdate();
			GetMapOf(building).Buildings.RemoveObject(building);
			UserProfileResourcesHelper.AppendCost(Profile, price, currency);
			GameEventsManager.SharedInstance.OnBuildingWasSold(building.Type, price, currency);
			m_manager.EndUpdate();
		}

		private UPBaseMap GetMapOf(UPBuilding building)
		{
			// Any building on no lake is taken to be on the field.
			UPBaseMap lake = GetLakeOfBuilding(building);
			return lake ?? Profile.Field;
		}
	}
}
