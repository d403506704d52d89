using System;
using UnityEngine;
using iGUI;

/// <summary>
/// The site view: the GUI layer over the map where building icons, countdowns and flying texts are
/// placed, and which says whether taps on the map reach it (not while a dialog is up or the view is
/// passive).
/// </summary>
public class SiteViewController
{
	private readonly iGUIContainer m_container;

	public SiteViewController(iGUIContainer siteViewContainer)
	{
		m_container = siteViewContainer;
	}

	public iGUIContainer Container { get { return m_container; } }

	/// <summary>Passive when it or a container above it is, or when a dialog is open.</summary>
	public bool IsViewPassive {
		get {
			for (iGUIElement e = m_container; e != null; e = e.GetParentContainer()) {
				if (e.passive || !e.enabled) return true;
			}
			ManagementLogicDirector director = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance();
			return director != null && director.GUIDirector != null && director.GUIDirector.GetActiveDialog() != null;
		}
	}

	/// <summary>The pointer is over the map when no GUI element is under it, or the element is in the site view.</summary>
	public bool IsMouseOverWithChildren {
		get {
			for (iGUIElement e = iGUIRoot.mouseOverElement; e != null; e = e.GetParentContainer()) {
				if (e == m_container) return true;
			}
			return iGUIRoot.mouseOverElement == null;
		}
	}

	public bool HandlesClicksOnColliderButtons { get { return !IsViewPassive; } }

	public bool HandlesClicksOnGUIElements { get { return !IsViewPassive; } }

	public FlyingText3d CreateFlyingText(Vector3 position, Texture icon, string text)
	{
		return FlyingText3d.Create(m_container, position, icon, text);
	}

	public TimerLabel3d CreateTimerLabel(Vector3 position, TimeSpan elapsed, TimeSpan total, bool hideWhenDone)
	{
		return new TimerLabel3d(m_container, position, elapsed, total, hideWhenDone);
	}

	public GuiImage3d CreateIcon(Vector3 position, Texture texture)
	{
		return new GuiImage3d(m_container, position, texture);
	}
}
