/*
 * A Unity component that links a lake object in the scene to its catalog lake, read from
 * lakeReference in Start, and to the user's state for that lake. Start also subscribes to the
 * child ColliderButton and to the profile-updated event, and OnDestroy removes the event handler.
 * The lake state comes either from SetState or, when the player is not visiting and the state is
 * still null, from the next profile update.
 */
using System;
using log4net;
using ZennoNix.Catalog;
using ZennoNix.CatalogReferences;
using ZennoNix.UserProfile;
using UnityEngine;
using IxleNor;

public class MOLake : MonoBehaviour {

	static readonly ILog LOG = LogManager.GetLogger(typeof(MOLake));
	
	public ZennoNix.Catalog.Lake LakeInfo { get; private set; }
	public UPLake LakeState { get; private set; }
	private MOLakeBuildingSlot[] m_slots;
	public LakeReference lakeReference;
	public Action<MOLake> Clicked;

	/// <summary>
	/// The child slots are found once and cached, then sorted by GameObject name with
	/// string.CompareTo, so "Slot1", "Slot10", "Slot2" come out in that order. Slots added later
	/// are not picked up.
	/// </summary>
	public MOLakeBuildingSlot[] Slots {
		get {
			if (m_slots == null) {
				m_slots = GetComponentsInChildren<MOLakeBuildingSlot>();
				// sort them according to their names
				Array.Sort(m_slots, (slot1, slot2) => slot1.name.CompareTo(slot2.name));
			}
			return m_slots;
		}
	}

	void Start () {
		LakeInfo = lakeReference.GetObject();
		ColliderButton button = GetComponentInChildren<ColliderButton>();
		IxleNor.Debug.Assert(button != null, "Button is null");
		button.Clicked += HandleButtonClicked;

		ZennoNix.GameEventsManager.SharedInstance.UserProfileWasUpdated += HandleProfileUpdated;
	}

	public void SetState(UPLake lakeState) {
		LakeState = lakeState;
	}

	void OnDestroy() {
		ZennoNix.GameEventsManager.SharedInstance.UserProfileWasUpdated -= HandleProfileUpdated;
	}

	public void HandleProfileUpdated(UPProfile obj) {
		if (!GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().IsVisiting && LakeState == null) {
			LakeState = GameObjectGameSingleton<UserProfileManager>.GetInstance().Lakes.GetLakeState(LakeInfo);
		}
	}

	void HandleButtonClicked (ColliderButton obj)
	{
		// Clicked is raised only when the director has a site view, that view accepts
		// collider-button clicks, and something has subscribed.
		if (GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView != null
			&& GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.HandlesClicksOnColliderButtons
			&& Clicked != null) {
			Clicked(this);
		}
	}

	public Vector3 GetBoundsCenter() {
		// A child named "LakeCenter" marks the center. Without one, the lake's own position is
		// used and a warning is logged.
		Transform child = transform.FindChild("LakeCenter");
		if (child != null) {
			return child.position;
		}
		UnityEngine.Debug.LogWarning("No 'LakeCenter' object in lake: " + gameObject.name);
		return transform.position;
	}
}
