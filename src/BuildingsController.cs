/*
 * Init collects every MOBuildingSlot in the scene, subscribes to both of its click events, then
 * places the saved buildings: the profile's own, or the visited friend's. An edit operation
 * records its kind in m_operation, lights the slots that may be chosen through
 * SelectionFrameVisible and switches the screen to building mode. Later clicks are read according
 * to m_operation. CancelBuildingOperation clears that state, hides every frame and returns the GUI
 * to general mode, and each completed operation ends through it. Init must come first: before it,
 * m_slots is empty and m_director is null.
 */
using System.Collections.Generic;
using UnityEngine;
using log4net;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

/// <summary>
/// The site's buildings: places the profile's buildings (or the visited friend's) on their field and
/// lake slots, runs the edit operations (build on a chosen free slot, move or swap, sell, cancel) by
/// highlighting the slots that can be chosen, and routes a tap on a building to its features.
/// </summary>
public class BuildingsController : MonoBehaviour
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(BuildingsController));

	private enum Operation { None, Create, Move, Sell }

	private ManagementLogicDirector m_director;
	/// <summary>
	/// Empty until Init, so FindSlot and SlotsWhere match nothing before it.
	/// </summary>
	private MOBuildingSlot[] m_slots = new MOBuildingSlot[0];
	private Operation m_operation = Operation.None;
	private Building m_buildingToCreate;
	private MOBuildingSlot m_moveSource;

	public bool IsEditingBuildings { get { return m_operation != Operation.None; } }

	public void Init(ManagementLogicDirector director)
	{
		m_director = director;
		m_slots = UnityHelper.FindObjects<MOBuildingSlot>();
		foreach (MOBuildingSlot slot in m_slots) {
			slot.Clicked += HandleSlotClicked;
			slot.BuildingClicked += HandleBuildingClicked;
		}
		PlaceBuildings();
	}

	private void PlaceBuildings()
	{
		bool visiting = m_director.IsVisiting;
		UPProfile profile = visiting ? FriendVisitingManager.GetInstance().FriendUser.Profile
			: GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
		foreach (UPBuilding building in profile.Field.Buildings.Objects) {
			// A null lake asks FindSlot for a field slot with the building's SlotIndex.
			Place(FindSlot(null, building.SlotIndex), building, visiting);
		}
		foreach (UPLake lake in profile.Lakes.Objects) {
			foreach (UPBuilding building in lake.Buildings.Objects) {
				Place(FindSlot(lake.LakeDescription, building.SlotIndex), building, visiting);
			}
		}
	}

	private void Place(MOBuildingSlot slot, UPBuilding building, bool visiting)
	{
		// A saved index with no slot, or two buildings saved on one slot, leaves the later
		// building unplaced with only a warning.
		if (slot == null || slot.IsOccupied) {
			LOG.Warn("No free slot " + building.SlotIndex + " for building " + building.UID);
			return;
		}
		MOBuilding.InstantiateBuilding(slot, building, visiting);
	}

	/// <summary>A field slot when lake is null, otherwise a slot of that lake.</summary>
	private MOBuildingSlot FindSlot(Lake lake, int index)
	{
		foreach (MOBuildingSlot slot in m_slots) {
			// Indexes repeat across the field and each lake, so the slot's kind and lake decide
			// the match.
			if (slot.index != index) continue;
			MOLakeBuildingSlot lakeSlot = slot as MOLakeBuildingSlot;
			// Field buildings match only slots that are not lake slots. Lake slots are compared by
			// catalog id, so index 3 of one lake never matches index 3 of another.
			if (lake == null ? lakeSlot == null
				: lakeSlot != null && lakeSlot.Lake != null && lakeSlot.Lake.LakeInfo.XmlModel.id == lake.XmlModel.id) {
				return slot;
			}
		}
		return null;
	}

	private List<MOBuildingSlot> SlotsWhere(System.Predicate<MOBuildingSlot> match)
	{
		return new List<MOBuildingSlot>(System.Array.FindAll(m_slots, match));
	}

	private bool IsFreeFor(MOBuildingSlot slot, Building building)
	{
		// The conditions short-circuit, so ownership, blocking and suitability are asked only of
		// an empty slot that has slot info.
		return !slot.IsOccupied && slot.GetSlotInfo() != null && slot.IsOwned && !slot.IsBlocked() && slot.IsSuitableForBuilding(building);
	}

	/// <summary>Starts building: the free owned slots that suit the building light up; none, and the player is told why.</summary>
	public void BeginCreateBuilding(Building building)
	{
		List<MOBuildingSlot> free = SlotsWhere(slot => IsFreeFor(slot, building));
		if (free.Count == 0) {
			m_director.GUIDirector.Messages.ShowAlert(Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG"));
			return;
		}
		// Kept so that the click in Create mode knows what to buy and can check the slot again.
		m_buildingToCreate = building;
		BeginOperation(Operation.Create, free);
	}

	public void BeginMoveBuilding()
	{
		// No source yet: the first click picks the building to move, so every occupied slot is
		// offered.
		m_moveSource = null;
		BeginOperation(Operation.Move, SlotsWhere(slot => slot.IsOccupied));
	}

	public void BeginSellBuilding()
	{
		BeginOperation(Operation.Sell, SlotsWhere(slot => slot.IsOccupied));
	}

	public void CancelBuildingOperation()
	{
		m_operation = Operation.None;
		m_buildingToCreate = null;
		m_moveSource = null;
		// An empty list turns every slot's frame off.
		Highlight(new List<MOBuildingSlot>());
		m_director.GUIDirector.SetGeneralMode();
	}

	private void BeginOperation(Operation operation, List<MOBuildingSlot> choices)
	{
		m_operation = operation;
		Highlight(choices);
		m_director.GUIDirector.ManagementScreen.SetBuildingMode();
	}

	private void Highlight(List<MOBuildingSlot> choices)
	{
		foreach (MOBuildingSlot slot in m_slots) {
			slot.SelectionFrameVisible = choices.Contains(slot);
		}
	}

	private void HandleBuildingClicked(MOBuildingSlot slot)
	{
		// While editing, a tap on a building counts as a tap on its slot, so the building's own
		// features do not run.
		if (IsEditingBuildings) {
			HandleSlotClicked(slot);
		} else if (slot.BuildingObject != null) {
			slot.BuildingObject.ProcessFeatures();
		}
	}

	private void HandleSlotClicked(MOBuildingSlot slot)
	{
		switch (m_operation) {
			case Operation.Create:
				// Any slot's click reaches here, not only the lit ones; a slot that is no longer
				// free is ignored and the operation stays open.
				if (IsFreeFor(slot, m_buildingToCreate)) {
					MOBuilding.BuyBuilding(slot, m_buildingToCreate);
					CancelBuildingOperation();
				}
				break;
			case Operation.Move:
				HandleMoveClicked(slot);
				break;
			case Operation.Sell:
				if (slot.IsOccupied) {
					MOBuilding building = slot.BuildingObject;
					// The building is captured now, so confirming sells the one that was tapped.
					// Either answer ends the whole operation.
					m_director.GUIDirector.Messages.ShowYesNoAlert(Localization.Translate("IDS_SELL_BUILDING_CONFIRM", Localization.TryTranslate(building.BuildingInfo.XmlModel.Name)),
						delegate { MOBuilding.SellBuilding(building); CancelBuildingOperation(); },
						CancelBuildingOperation);
				}
				break;
		}
	}

	/// <summary>First the building to move, then its place: a free suitable slot, or a building to swap with.</summary>
	private void HandleMoveClicked(MOBuildingSlot slot)
	{
		if (m_moveSource == null) {
			if (slot.IsOccupied) {
				m_moveSource = slot;
				Building building = slot.BuildingObject.BuildingInfo;
				// A swap must fit both ways: the moved building must suit the other slot, and the
				// other building must suit the source slot.
				Highlight(SlotsWhere(s => s != slot && (IsFreeFor(s, building)
					|| (s.IsOccupied && s.IsSuitableForBuilding(building) && slot.IsSuitableForBuilding(s.BuildingObject.BuildingInfo)))));
			}
			return;
		}
		// Tapping the chosen building again cancels the move.
		if (slot == m_moveSource) {
			CancelBuildingOperation();
		} else if (IsFreeFor(slot, m_moveSource.BuildingObject.BuildingInfo)) {
			MOBuilding.MoveBuilding(m_moveSource, slot);
			CancelBuildingOperation();
		} else if (slot.SelectionFrameVisible && slot.IsOccupied) {
			MOBuilding.SwapBuildings(m_moveSource, slot);
			CancelBuildingOperation();
		}
	}
}
