using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using log4net;

/// <summary>
/// Building slot that must sit directly under an MOLake; ownership and slot info come from that
/// parent lake.
/// </summary>
public class MOLakeBuildingSlot : MOBuildingSlot {

	static readonly ILog LOG = LogManager.GetLogger(typeof(MOLakeBuildingSlot));

	private MOLake m_lake;
	private bool m_lakeErrorDisplayed;

	/// <summary>
	/// Resolved from the direct parent only and cached once found. The flag makes the error logged
	/// once per slot, not every frame the property is read.
	/// </summary>
	public MOLake Lake {
		get {
			if (m_lake == null) {
				if (transform.parent != null) {
					m_lake = transform.parent.gameObject.GetComponent<MOLake>();
				}
				if (m_lake == null && !m_lakeErrorDisplayed) {
					LOG.Error("MOLakeBuildingSlot object should be placed under MOLake object: " + gameObject.name);
					m_lakeErrorDisplayed = true; // to avoid printing the error to the log every frame  
				}
			}
			return m_lake;
		}
	}

	/// <summary>
	/// Returns the BuildingSlot object of the parent lake for this slot's index.
	/// Returns null when the lake or its reference is missing or the index is out of range.
	/// </summary>
	/// <returns>The slot info.</returns>
	public override BuildingSlot GetSlotInfo() {
		// Slot indices here are 1-based: with 3 slots in the catalog lake, indices 1..3 are valid
		// and 0 or 4 return null.
		if (Lake != null && Lake.lakeReference != null && index > INVALID_INDEX && index <= Lake.lakeReference.GetObject().GetAllBuildingSlots().Length) {
			return Lake.lakeReference.GetObject().GetBuildingSlot(index);
		}
		return null;
	}

	protected override bool GetIsOwnedInternal() {
		// Unlike GetSlotInfo this does not check Lake for null, so a slot placed outside a lake
		// throws here.
		return GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.IsLakeOwned(Lake.LakeInfo);
	}
}
