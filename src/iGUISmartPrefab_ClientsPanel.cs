using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog;

/// <summary>
/// The clients waiting on the site, each a clickable object, with their count and the progress of the
/// next arrival; the visibility button folds the list.
/// </summary>
public class iGUISmartPrefab_ClientsPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUIButton clientsVisibilityButton;
	[HideInInspector]
	public iGUILabel clientsCountLabel;
	[HideInInspector]
	public iGUILabel clientsProgressLabel;
	[HideInInspector]
	public iGUIContainer clientsList;

	private readonly List<iGUISmartPrefab_ClientObject> m_clients = new List<iGUISmartPrefab_ClientObject>();

	public event Action VisibilityButtonClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(clientsVisibilityButton, delegate(iGUIElement c) { if (VisibilityButtonClicked != null) VisibilityButtonClicked(); });
	}

	public bool Visibility
	{
		get { return clientsList.enabled; }
		set { clientsList.enabled = value; }
	}

	public bool IsEmpty { get { return m_clients.Count == 0; } }

	public void SetClientsCount(int count) { clientsCountLabel.label.text = Localization.Translate("IDS_CLIENTS_COUNT", count); }

	/// <summary>A click on the client calls back with its type and the client object to pass to ServeClient.</summary>
	public void SetNewClient(ClientType clientType, Action<ClientType, object> clickCallback)
	{
		iGUISmartPrefab_ClientObject client = SmartPrefab<iGUISmartPrefab_ClientObject>.Create(clientsList).Script;
		client.SetClient(clientType);
		client.Clicked += delegate {
			if (clickCallback != null) clickCallback(clientType, client);
		};
		m_clients.Add(client);
	}

	public void ServeClient(object clientObject)
	{
		var client = clientObject as iGUISmartPrefab_ClientObject;
		if (client != null && m_clients.Remove(client)) {
			clientsList.removeElement(client.GetComponent<iGUIElement>());
		}
	}

	public void SetClientProgress(iGUISmartPrefab_ClientObject.ClientProgressValues progress)
	{
		clientsProgressLabel.label.text = Localization.Translate("IDS_CLIENTS_NEXT_PROGRESS", ((int)progress) * 25);
	}
}
