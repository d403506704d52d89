using iGUI;
using UnityEngine;

/// <summary>
/// The site's sale banner; hidden until a sale runs (the management screen keeps it disabled).
/// </summary>
public class iGUISmartPrefab_SalePanel : SmartObjectBase
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel salePanel;
	[HideInInspector]
	public iGUILabel saleLabel;
}
