/*
 * Keeps one friend object per user id in m_objects, alongside its element in friendsList.
 * SetObjects rebuilds the list from scratch. Add either refreshes an existing object in place or
 * creates a new one and routes its clicks through OnFriendObjectClicked. Only the first
 * m_slotsCount objects are enabled: ReCalculateSlotsCount derives that count from the screen
 * width, and Add and Remove re-apply it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>The neighbours and the pending requests, each a friend object, and the button that invites more.</summary>
public class iGUISmartPrefab_FriendsPanel : SmartObjectBase
{
	/// <summary>A neighbour (with name, attraction and level) or a pending request (avatar and id only).</summary>
	public class FriendModel
	{
		/// <summary>
		/// A pending model leaves Name null, Attraction and Level zero and IsDefault false.
		/// </summary>
		public FriendModel(string avatarUrl, string userId)
		{
			AvatarUrl = avatarUrl;
			UserId = userId;
			IsPending = true;
		}

		/// <summary>
		/// IsPending stays false, so a model built here is always a neighbour.
		/// </summary>
		public FriendModel(bool isDefault, string avatarUrl, string userId, string name, int attraction, int level)
		{
			IsDefault = isDefault;
			AvatarUrl = avatarUrl;
			UserId = userId;
			Name = name;
			Attraction = attraction;
			Level = level;
		}

		public bool IsDefault { get; private set; }
		public bool IsPending { get; private set; }
		public string AvatarUrl { get; private set; }
		public string UserId { get; private set; }
		public string Name { get; private set; }
		public int Attraction { get; private set; }
		public int Level { get; private set; }
	}

	[HideInInspector]
	public iGUIButton addFriendButton;
	[HideInInspector]
	public iGUIContainer friendsList;

	private const float SLOT_WIDTH = 80f;
	private readonly List<iGUISmartPrefab_FriendObject> m_objects = new List<iGUISmartPrefab_FriendObject>();
	/// <summary>
	/// Starts at int.MaxValue so every object shows until ReCalculateSlotsCount first runs.
	/// </summary>
	private int m_slotsCount = int.MaxValue;

	public event Action AddFriendClicked;
	public event Action<iGUISmartPrefab_FriendObject> FriendClicked;
	public event Action<iGUISmartPrefab_FriendObject> PendingFriendClicked;

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(addFriendButton, delegate(iGUIElement caller) {
			if (AddFriendClicked != null)
			{
				AddFriendClicked();
			}
		});
	}

	/// <summary>Neighbours first, by attraction then level (highest first), then the pending requests.</summary>
	public void SetObjects(FriendModel[] requested, FriendModel[] friends)
	{
		Clear();
		List<FriendModel> sorted = new List<FriendModel>(friends);
		// Higher attraction comes first, and ties go to higher level: (9, 1) precedes (5, 7),
		// which precedes (5, 2). List.Sort is not stable, so fully equal pairs may come in any
		// order.
		sorted.Sort((a, b) => a.Attraction != b.Attraction ? b.Attraction.CompareTo(a.Attraction) : b.Level.CompareTo(a.Level));
		sorted.ForEach(Add);
		// Because Add matches by user id, a request from a user already shown as a neighbour
		// rewrites that object rather than adding a second one.
		Array.ForEach(requested, Add);
	}

	public void Add(FriendModel model)
	{
		// A duplicate id keeps its object, position and slot, and gets no second click
		// subscription.
		if (IsPresent(model.UserId))
		{
			Find(model.UserId).SetModel(model);
			return;
		}
		iGUISmartPrefab_FriendObject friendObject = SmartPrefab<iGUISmartPrefab_FriendObject>.Create(friendsList).Script;
		friendObject.SetModel(model);
		friendObject.Clicked += OnFriendObjectClicked;
		m_objects.Add(friendObject);
		UpdateSlots();
	}

	/// <summary>The pending request of that user becomes a neighbour (or is added as one).</summary>
	public void MakeNeighbour(FriendModel model)
	{
		// The existing object is found by user id and takes the new model. IsPending becomes
		// false, so its later clicks go to FriendClicked.
		Add(model);
	}

	/// <summary>As many friend objects show as slots fit the screen width beside the invite button; the rest wait hidden.</summary>
	public void ReCalculateSlotsCount(int screenWidth)
	{
		// For example, 800 wide with a 160 wide button and dpiScale 1 gives (800 - 160) / 80 = 8
		// slots, and dpiScale 2 gives 4. Max keeps at least one slot when the button leaves no
		// room.
		m_slotsCount = Math.Max(1, (int)((screenWidth - addFriendButton.rect.width) / (SLOT_WIDTH * root.dpiScale)));
		UpdateSlots();
	}

	private void UpdateSlots()
	{
		for (int i = 0; i < m_objects.Count; i++)
		{
			m_objects[i].GetComponent<iGUIElement>().setEnabled(i < m_slotsCount);
		}
	}

	private iGUIRoot root
	{
		get { return friendsList.root; }
	}

	public bool IsPresent(string userId)
	{
		return Find(userId) != null;
	}

	public void Remove(string userId)
	{
		iGUISmartPrefab_FriendObject friendObject = Find(userId);
		if (friendObject != null)
		{
			m_objects.Remove(friendObject);
			friendsList.removeElement(friendObject.GetComponent<iGUIElement>());
			UpdateSlots();
		}
	}

	public void Clear()
	{
		foreach (iGUISmartPrefab_FriendObject friendObject in m_objects)
		{
			friendsList.removeElement(friendObject.GetComponent<iGUIElement>());
		}
		m_objects.Clear();
	}

	private iGUISmartPrefab_FriendObject Find(string userId)
	{
		return m_objects.Find(o => o.UserID == userId);
	}

	private void OnFriendObjectClicked(iGUISmartPrefab_FriendObject sender)
	{
		// The object's current IsPending, set by its last SetModel, picks the event.
		Action<iGUISmartPrefab_FriendObject> handler = sender.IsPending ? PendingFriendClicked : FriendClicked;
		if (handler != null)
		{
			handler(sender);
		}
	}
}
