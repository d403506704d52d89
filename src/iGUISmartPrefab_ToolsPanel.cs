/*
 * Relays each tool button's click through an event of the same name and enables or disables the
 * buttons from three pieces of state: the mode (management, visitor, fishing), whether a building
 * is being manipulated, and whether the base panel is shown. Every mode or flag setter stores its
 * value and then recomputes all buttons through UpdateButtons, so the setters may be called in any
 * order. Hiding the base panel disables every button.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>
/// The tool buttons. Which ones show depends on the mode: the owner's site (or, while a building is
/// edited, only cancel), a friend's site, or the fishing screen.
/// </summary>
public class iGUISmartPrefab_ToolsPanel : SmartObjectBase
{
	[HideInInspector] public iGUIButton toolsMainMenuButton;
	[HideInInspector] public iGUIButton toolsShopButton;
	[HideInInspector] public iGUIButton toolsInventoryButton;
	[HideInInspector] public iGUIButton toolsMapButton;
	[HideInInspector] public iGUIButton toolsFriendsButton;
	[HideInInspector] public iGUIButton toolsMailButton;
	[HideInInspector] public iGUIButton toolsGlobalTournamentsButton;
	[HideInInspector] public iGUIButton toolsZoomInButton;
	[HideInInspector] public iGUIButton toolsZoomOutButton;
	[HideInInspector] public iGUIButton toolsMoveButton;
	[HideInInspector] public iGUIButton toolsRemoveButton;
	[HideInInspector] public iGUIButton toolsCancelButton;
	[HideInInspector] public iGUIButton toolsReturnButton;
	[HideInInspector] public iGUIButton toolsHelpButton;

	private enum Mode { Management, Visitor, Fishing }

	private Mode m_mode = Mode.Management;
	private bool m_manipulate;
	private bool m_baseShown = true;

	public event Action MainMenuClicked, ShopClicked, InventoryClicked, MapClicked, FriendsClicked, MailClicked, GlobalTournamentsClicked,
		ZoomInClicked, ZoomOutClicked, MoveClicked, RemoveClicked, CancelClicked, ReturnClicked, HelpClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	protected override void Init()
	{
		// Wire receives a function that reads the event when the click happens, so handlers
		// subscribed after Init are still called.
		Wire(toolsMainMenuButton, () => MainMenuClicked);
		Wire(toolsShopButton, () => ShopClicked);
		Wire(toolsInventoryButton, () => InventoryClicked);
		Wire(toolsMapButton, () => MapClicked);
		Wire(toolsFriendsButton, () => FriendsClicked);
		Wire(toolsMailButton, () => MailClicked);
		Wire(toolsGlobalTournamentsButton, () => GlobalTournamentsClicked);
		Wire(toolsZoomInButton, () => ZoomInClicked);
		Wire(toolsZoomOutButton, () => ZoomOutClicked);
		Wire(toolsMoveButton, () => MoveClicked);
		Wire(toolsRemoveButton, () => RemoveClicked);
		Wire(toolsCancelButton, () => CancelClicked);
		Wire(toolsReturnButton, () => ReturnClicked);
		Wire(toolsHelpButton, () => HelpClicked);
		// Applies the defaults (management, no manipulation, base shown) before any setter runs.
		UpdateButtons();
	}

	private static void Wire(iGUIButton button, Func<Action> handler)
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(button, delegate(iGUIElement caller) {
			Action action = handler();
			// A click with no subscriber does nothing.
			if (action != null) action();
		});
	}

	public void SwitchToManagementMode() { m_mode = Mode.Management; UpdateButtons(); }

	public void SwitchToVisitorMode() { m_mode = Mode.Visitor; UpdateButtons(); }

	public void SwitchToFishingMode() { m_mode = Mode.Fishing; UpdateButtons(); }

	public void SetManipulateModeEnabled(bool enabled) { m_manipulate = enabled; UpdateButtons(); }

	public void ShowBasePanel() { m_baseShown = true; UpdateButtons(); }

	public void HideBasePanel() { m_baseShown = false; UpdateButtons(); }

	private void UpdateButtons()
	{
		// site holds on the owner's or a friend's site outside manipulation; owner narrows it to
		// management mode.
		bool site = m_baseShown && m_mode != Mode.Fishing && !m_manipulate;
		bool owner = site && m_mode == Mode.Management;
		// Examples: management with manipulation enables only cancel; visitor mode gives main
		// menu, shop, friends, zoom and return; fishing gives main menu, shop, inventory, return
		// and help.
		toolsMainMenuButton.enabled = m_baseShown && !m_manipulate;
		toolsShopButton.enabled = m_baseShown && !m_manipulate;
		toolsInventoryButton.enabled = m_baseShown && !m_manipulate && m_mode != Mode.Visitor;
		toolsMapButton.enabled = owner;
		toolsMailButton.enabled = owner;
		toolsGlobalTournamentsButton.enabled = owner;
		toolsMoveButton.enabled = owner;
		toolsRemoveButton.enabled = owner;
		toolsFriendsButton.enabled = site;
		toolsZoomInButton.enabled = site;
		toolsZoomOutButton.enabled = site;
		// Cancel appears only during manipulation, when the other site tools are off.
		toolsCancelButton.enabled = m_baseShown && m_manipulate;
		// Return appears in both visitor and fishing modes.
		toolsReturnButton.enabled = m_baseShown && m_mode != Mode.Management;
		toolsHelpButton.enabled = m_baseShown && m_mode == Mode.Fishing;
	}
}
