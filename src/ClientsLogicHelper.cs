/*
 * Connects the client-serving game logic to a ClientsGUIDirector panel. After SetGUIDirector
 * subscribes it to ClientsManager events, changes to capacity, progress and new clients are
 * forwarded to the panel. ShowUserCurrentClientsOnPanel rebuilds the panel from the stored
 * profile. Clicking a client runs ShowServedClientScreen, which picks a reward and shows a popup,
 * and the serve is written to the profile only after that popup closes. SetGUIDirector must come
 * before the other calls, since every handler uses the director, and Reset removes its
 * subscriptions.
 */
using System;
using UnityEngine;
using IxleNor;
using ZennoNix;
using ZennoNix.Catalog;

public class ClientsLogicHelper
{
    public ClientsLogicHelper(string id)
    {
        m_id = id;

        LOG.Debug("ClientsLogicHelper started: " + m_id);
    }

    public event Action ClientsPanelChanged;

    public void SetGUIDirector(ClientsGUIDirector guiDirector)
    {
        // Only one director may be attached, so a null director or a second call fails this
        // assertion.
        IxleNor.Debug.Assert(guiDirector != null && m_guiDirector == null);
        GameObjectGameSingleton<ClientsManager>.GetInstance().MaxClientCountsUpdated += MaxClientCountsUpdated;
        GameObjectGameSingleton<ClientsManager>.GetInstance().ClientProgressUpdated += ClientProgressUpdated;
        GameObjectGameSingleton<ClientsManager>.GetInstance().ClientReady += ClientReady;
        m_guiDirector = guiDirector;
    }

    public void Reset()
    {
        GameObjectGameSingleton<ClientsManager>.GetInstance().MaxClientCountsUpdated -= MaxClientCountsUpdated;
        GameObjectGameSingleton<ClientsManager>.GetInstance().ClientProgressUpdated -= ClientProgressUpdated;
        GameObjectGameSingleton<ClientsManager>.GetInstance().ClientReady -= ClientReady;
    }

    public void ShowUserCurrentClientsOnPanel()
    {
        // The count shown is the larger of the clients held and the maximum: for example, 3 held
        // with a maximum of 5 shows 5.
        m_guiDirector.SetClientsCount(Math.Max(GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsCount(),
                                               GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount()));
        // Each profile entry pairs a client type with a count, and one panel client is added per
        // unit of count, so an entry with Count 2 adds two identical clients.
        foreach(var userClientType in GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Clients.Objects)
        {
            for (int i = 0; i < userClientType.Count; ++i)
            {
                m_guiDirector.SetNewClient(userClientType.ClientType, (clientType, clientObject) =>
                {
                    ShowServedClientScreen(clientType, clientObject);
                });
            }
        }
    }

    private void ShowServedClientScreen(ClientType clientType, object clientObject)
    {
        IxleNor.Debug.Assert(m_guiDirector != null);

        LOG.Debug("ClientsLogicHelper(" + m_id + "):ShowServedClientScreen");

        // Serving needs one unit of energy; if the check fails, the click does nothing.
        if (GameObjectSceneSingleton<ResourceSpendController>.GetInstance().CheckCanSpendEnergy(1))
        {
            var clientLevel = CatalogManager.Shared.ClientTypeManager.GetClientLevel(clientType);
            // Levels 1 to 5 each have their own sound, and any other level, including 0 or
            // anything above 5, gets the sixth.
            if (clientLevel == 1)
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan1);
            else if (clientLevel == 2)
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan2);
            else if (clientLevel == 3)
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan3);
            else if (clientLevel == 4)
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan4);
            else if (clientLevel == 5)
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan5);
            else
                GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ServeClientMan6);
            int rewardEventIndex = -1;
            // An event reward replaces the base reward only when the type has events and a roll in
            // [0, 1] is at most EventChance. With EventChance 0.25 and three events, about a
            // quarter of serves pick index 0, 1 or 2, because the integer Random.Range excludes
            // its upper bound.
            if (clientType.PossibleEvents.Length > 0 && UnityEngine.Random.Range(0.0f, 1.0f) <= clientType.XmlModel.EventChance)
            {
                rewardEventIndex = UnityEngine.Random.Range(0, clientType.PossibleEvents.Length);
            }

            // The client leaves the panel before the popup appears, but the profile is not changed
            // until the popup's callback runs.
            m_guiDirector.ServeClient(clientObject);
            Reward reward;
            if (rewardEventIndex == -1)
                reward = clientType.Reward;
            else
                reward = clientType.PossibleEvents[rewardEventIndex];
            m_guiDirector.ShowServedClientScreen(clientType.XmlModel.Title, reward, () =>
            {
                // The index, or -1 for the base reward, tells the profile which reward was shown.
                // The count is then refreshed using the current maximum.
                GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.ServeClient(clientType, rewardEventIndex);
                MaxClientCountsUpdated(GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsMaximumCount());
            });
        }
    }

    private void MaxClientCountsUpdated(int count)
    {
        m_guiDirector.SetClientsCount(Math.Max(GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetClientsCount(), count));
        if (ClientsPanelChanged != null)
        {
            ClientsPanelChanged();
        }
    }

    private void ClientProgressUpdated(int percent)
    {
        m_guiDirector.SetClientProgress(percent);
    }

    private void ClientReady(ClientType clientType)
    {
        m_guiDirector.SetNewClient(clientType, (type, clientObject) => { ShowServedClientScreen(type, clientObject); });
        if (ClientsPanelChanged != null)
        {
            ClientsPanelChanged();
        }
    }

    ClientsGUIDirector m_guiDirector;
    string m_id;
    static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ClientsLogicHelper));
}
