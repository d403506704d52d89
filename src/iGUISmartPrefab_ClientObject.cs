/*
 * One client entry: SetClient stores the client type and shows its title through TryTranslate, and
 * a button click raises Clicked.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix.Catalog;

/// <summary>One waiting client on the clients panel; a click serves it.</summary>
public class iGUISmartPrefab_ClientObject : SmartObjectBase
{
	/// <summary>
	/// The clients panel multiplies the index by 25 for its percent text, so PR_75, at index 3,
	/// shows 75.
	/// </summary>
	public enum ClientProgressValues { PR_0, PR_25, PR_50, PR_75, PR_100 }

	[HideInInspector]
	public iGUIButton clientButton;
	[HideInInspector]
	public iGUILabel clientTitleLabel;

	public event Action Clicked;

	/// <summary>
	/// Stays unset until SetClient is called.
	/// </summary>
	public ClientType Client { get; private set; }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(clientButton, delegate(iGUIElement c) { if (Clicked != null) Clicked(); });
	}

	public void SetClient(ClientType clientType)
	{
		Client = clientType;
		clientTitleLabel.label.text = ZennoNix.Localization.TryTranslate(clientType.XmlModel.Title);
	}
}
