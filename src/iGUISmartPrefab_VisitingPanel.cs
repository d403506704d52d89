using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>Shown on a friend's site in place of the resources panel: whose site it is.</summary>
public class iGUISmartPrefab_VisitingPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel visitingHostLabel;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	public void SetHostName(string name) { visitingHostLabel.label.text = Localization.Translate("IDS_VISITING_SITE_OF", name); }
}
