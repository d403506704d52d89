using iGUI;
using UnityEngine;
using ZennoNix;
using ZennoNix.UserProfile;

/// <summary>
/// The fishing screen's panel of the equipped rod, reel, bait, lure and fish finder, kept in step
/// with the profile each frame.
/// </summary>
public class iGUISmartPrefab_FisheryItemsPanel : SmartObjectBase
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel fisheryItemsPanel;
	[HideInInspector]
	public iGUILabel fisheryRodLabel;
	[HideInInspector]
	public iGUILabel fisheryReelLabel;
	[HideInInspector]
	public iGUILabel fisheryBaitsLabel;
	[HideInInspector]
	public iGUILabel fisheryLureLabel;
	[HideInInspector]
	public iGUILabel fisheryFishFinderLabel;
	[HideInInspector]
	public iGUIButton fisheryBaitPrevButton;
	[HideInInspector]
	public iGUIButton fisheryBaitNextButton;

	// The belt's arrows switch to the previous or next owned bait while interactions are enabled.
	public event System.Action BaitPrevClicked, BaitNextClicked;

	public bool IsSmallScreen { get; private set; }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(fisheryBaitPrevButton, c => { if (!fisheryItemsPanel.passive && BaitPrevClicked != null) BaitPrevClicked(); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(fisheryBaitNextButton, c => { if (!fisheryItemsPanel.passive && BaitNextClicked != null) BaitNextClicked(); });
	}

	// Every frame: the belt equips a bait without saving the profile, so no profile event tells of it.
	void Update()
	{
		if (UserProfileManager.GetInstance().IsInitialized())
		{
			ShowEquippedItems(UserProfileManager.GetInstance().GetProfile().Profile);
		}
	}

	public void SetSmallScreen(bool small)
	{
		IsSmallScreen = small;
	}

	public void SetInteractionsEnabled(bool enabled)
	{
		fisheryItemsPanel.passive = !enabled;
	}

	private void ShowEquippedItems(UPProfile profile)
	{
		var equipped = profile.EquippedItems;
		SetItem(fisheryRodLabel, equipped.Rod);
		SetItem(fisheryReelLabel, equipped.Reel);
		SetItem(fisheryBaitsLabel, equipped.Baits);
		SetItem(fisheryLureLabel, equipped.Lure);
		SetItem(fisheryFishFinderLabel, equipped.FishFinder);
	}

	private static void SetItem(iGUILabel label, UPBaseItem item)
	{
		label.label.text = item == null ? string.Empty : item.BaseItemType.Title;
	}
}
