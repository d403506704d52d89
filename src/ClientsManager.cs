/*
 * Turns the time elapsed since the profile's last client into new clients and a progress
 * percentage, checked every frame. After each login, Init records the current maximum client count
 * and subscribes to profile updates. Update then divides the elapsed time by a period taken from
 * the catalog, adds as many clients as fit in the free capacity, and reports what is left over as
 * 0–99 progress. Each new client's type is drawn at random from the types whose minimum attraction
 * the profile meets. A change to the maximum count is passed to listeners and tells the profile to
 * start or stop client generation.
 */
using ZennoNix;
using ZennoNix.Catalog;
using System;
using System.Collections.Generic;
using UnityEngine;
using log4net;

public class ClientsManager : GameObjectGameSingleton<ClientsManager>
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(ClientsManager));
	
	public event Action<int> MaxClientCountsUpdated = null;
	public event Action<int> ClientProgressUpdated = null;
	public event Action<ClientType> ClientReady = null;
	
	private int m_previousMaxClientsCount = 0;
	private int m_lastClientProgress = 0;
	/// <summary>
	/// One client interval, parsed in TimeSpan format from a catalog string constant. Update
	/// divides by its ticks, so it must be nonzero.
	/// </summary>
	private TimeSpan m_updatePeriod;
	
	protected override void InitSingletonInstance()
	{
		m_updatePeriod = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.clients_update_period"));
		m_lastClientProgress = 0;
		
		GameEventsManager.SharedInstance.UserLogin += Init;
	}
	
	private void Update()
	{
		if (GameObjectGameSingleton<UserSessionManager>.GetInstance() == null ||
		    !GameObjectGameSingleton<UserSessionManager>.GetInstance().IsAuthorized() ||
		    GameObjectGameSingleton<UserProfileManager>.GetInstance() == null ||
		    !GameObjectGameSingleton<UserProfileManager>.GetInstance().IsInitialized())
		{
			// It is too early to check
			return;
		}
		
		// Example: with a 10-minute period and 25 minutes since LastClient, clientCount is 2 and
		// progress is 100 × 5 min / 10 min = 50.
		var deltaTime = MainTimer.Now.Ticks - GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.LastClient.Ticks;
		if (deltaTime > 0)
		{
			var clientCount = (int)(deltaTime / m_updatePeriod.Ticks);
			var clientProgress = (int)((100 * (deltaTime % m_updatePeriod.Ticks)) / m_updatePeriod.Ticks);
			
			if (clientCount > 0)
			{
				// Free slots in the profile. If 2 clients are due but only 1 slot is free, only 1
				// is generated.
				var capacity = GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount() - GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsCount();
				if (capacity > 0)
				{
					GenerateNewClients(clientCount > capacity ? capacity : clientCount);
				}
			}
			
			if (ClientProgressUpdated != null)
			{
				// Progress is reported only when no whole interval has passed, or when room
				// remains after generating. Once the client limit is full, progress is not
				// reported.
				if ((clientCount == 0) || (clientCount > 0 && GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsCount() < GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount()))
				{
					// Only changes fire the event. Because m_lastClientProgress starts at 0, a
					// first progress of 0 is never sent.
					if (m_lastClientProgress != clientProgress)
					{
						m_lastClientProgress = clientProgress;
						ClientProgressUpdated(clientProgress);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs on every UserLogin. Reset unsubscribes first, so repeated logins do not stack handlers.
	/// </summary>
	private void Init()
	{
		LOG.Debug("ClientsManager Init");
		Reset();
		m_previousMaxClientsCount = GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount();
		GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;
	}
	
	private void Reset()
	{
		GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;
		m_previousMaxClientsCount = -1;
	}
	
	private void UserProfileWasUpdated(ZennoNix.UserProfile.UPProfile profile)
	{
		var maxClientsCount = GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount();
		
		// Listeners and generation control are triggered only by a change in the maximum, not by
		// every profile update.
		if (m_previousMaxClientsCount != maxClientsCount)
		{
			LOG.Debug("UserProfileWasUpdated: " + m_previousMaxClientsCount + "/" + maxClientsCount);
			if (MaxClientCountsUpdated != null)
			{
				MaxClientCountsUpdated(maxClientsCount);
			}
		
			m_previousMaxClientsCount = maxClientsCount;
			
			GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.StartOrStopClientsGeneration();
		}
	}
	
	private void GenerateNewClients(int count)
	{
		LOG.Info ("GenerateNewClients: " + count);
		// Each qualifying type is weighted by (attraction − minimum) × coefficient. For example,
		// attraction 30, minimum 10 and coefficient 0.5 give a weight of 10. A type whose minimum
		// equals the attraction gets a weight of 0.
		var attractionsDictionary = new Dictionary<ClientType, float>();
		foreach (var clientTypeModel in CatalogManager.Shared.ClientTypeManager.GetAllClientTypes())
		{
			if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Attraction >= clientTypeModel.XmlModel.MinimumAttraction)
			{
				attractionsDictionary.Add(clientTypeModel, (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Attraction - clientTypeModel.XmlModel.MinimumAttraction) * clientTypeModel.XmlModel.NumberCoefficient);
				LOG.Info ("Client candidate: " + clientTypeModel.XmlModel.id);
			}				
		}

		if (attractionsDictionary.Count > 0)
		{				
			for (var i = 0; i < count; i++) 
			{
				// One draw per client, so a single batch can contain different types.
				ClientType clientType = SelectFromDictionary<ClientType>.SelectRandomKey(attractionsDictionary);
				GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.PutNewClient(clientType);
		
				if (ClientReady != null)
				{
					ClientReady(clientType);
				}
			}
		}
		else
		{
			// When no type qualifies, no clients are generated this frame.
			LOG.Error ("There is not client candidates, it means a logic error");
		}
	}
}
