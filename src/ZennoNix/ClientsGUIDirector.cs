/*
 * Turns client-panel requests into calls on a panel prefab script and owns a cached quest-complete
 * popup, which it reuses as the served-client screen. Progress percentages are grouped into the
 * panel's five progress steps. ShowServedClientScreen attaches one-shot dismiss and share handlers
 * that both report back through a single callback.
 */
using System;
using UnityEngine;
using iGUI;
using IxleNor;
using ZennoNix.Catalog;

namespace ZennoNix
{
    public class ClientsGUIDirector
    {
        public ClientsGUIDirector(IDialogDisplay dialogDisplay, SmartPrefab<iGUISmartPrefab_ClientsPanel> clientsPanel)
        {
            IxleNor.Debug.Assert(dialogDisplay != null);
            IxleNor.Debug.Assert(clientsPanel != null);
            m_dialogDisplay = dialogDisplay;
            m_clientsPanel = clientsPanel;

            Init();
        }

        private void Init()
        {
            // Created once here and reused by every ShowServedClientScreen call, so any handlers
            // added to its dialog must be removed again.
            prizeScreen = new CachedWindowController<iGUISmartPrefab_QuestCompletePopup>(m_dialogDisplay);


        }

        public void SetClientsCount(int count)
        {
            m_clientsPanel.Script.SetClientsCount(count);
        }

        public void SetNewClient(ClientType clientType, Action<ClientType,object> clickCallback)
        {
            m_clientsPanel.Script.SetNewClient(clientType, clickCallback);
        }

        public void ServeClient(object clientObject)
        {
            m_clientsPanel.Script.ServeClient(clientObject);
        }

        public void SetClientProgress(int percent)
        {
            IxleNor.Debug.Assert(percent >= 0 && percent <= 100);

            iGUISmartPrefab_ClientObject.ClientProgressValues progressValue;
            // Percent is rounded down to a quarter step: 0 to 24 gives PR_0, 60 gives PR_50, 99
            // gives PR_75, and only 100 gives PR_100.
            if (percent < 25)
                progressValue = iGUISmartPrefab_ClientObject.ClientProgressValues.PR_0;
            else if (percent < 50)
                progressValue = iGUISmartPrefab_ClientObject.ClientProgressValues.PR_25;
            else if (percent < 75)
                progressValue = iGUISmartPrefab_ClientObject.ClientProgressValues.PR_50;
            else if (percent < 100)
                progressValue = iGUISmartPrefab_ClientObject.ClientProgressValues.PR_75;
            else
                progressValue = iGUISmartPrefab_ClientObject.ClientProgressValues.PR_100;

            m_clientsPanel.Script.SetClientProgress(progressValue);
        }

        public void ShowServedClientScreen(string clientTitle, Reward reward, Action dismissedCallback)
        {
            prizeScreen.Show();
            prizeScreen.Dialog.SetStyle(Localization.Translate("IDS_SERVER_CLIENT_SCREEN_TITLE"), Localization.Translate("IDS_CONTINUE"), false);
            prizeScreen.Dialog.SetQuestInfo(string.Format(Localization.Translate("IDS_SERVER_CLIENT_SCREEN_DESCRIPTION"), Localization.TryTranslate(clientTitle)), reward);

            // Both handlers start as null so that each lambda can refer to the other for removal.
            // clearCallbacks removes both, so whichever fires first disarms the other and the
            // reused dialog never piles up handlers.
            Action<IDismissableDialog> dismissed = null;
            Action<IDismissableDialog> shareButtonClicked = null;
            Action clearCallbacks = () =>
            {
                prizeScreen.Dialog.Dismissed -= dismissed;
                prizeScreen.Dialog.ShareButtonClicked -= shareButtonClicked;
            };

            dismissed = (obj) =>
            {
                clearCallbacks();
                dismissedCallback();
            };

            // Sharing hides the popup itself and then finishes like a dismissal, so
            // dismissedCallback runs once on either path.
            shareButtonClicked = (obj) =>
            {
                clearCallbacks();

                // Hide popup
                prizeScreen.Hide();

                // Process rest as usual
                dismissedCallback();
            };

            prizeScreen.Dialog.Dismissed += dismissed;
            prizeScreen.Dialog.ShareButtonClicked += shareButtonClicked;
        }

        iGUI.IDialogDisplay m_dialogDisplay;
        SmartPrefab<iGUISmartPrefab_ClientsPanel> m_clientsPanel;
        CachedWindowController<iGUISmartPrefab_QuestCompletePopup> prizeScreen;
    }
}
