/*
 * Shows a what's-new popup. Each call creates a new WindowController for the popup prefab on the
 * stored dialog display, shows it, and fills in a localized title and the event's change text.
 */
using iGUI;
using ZennoNix.Common;
using IxleNor;

namespace ZennoNix
{
    public class WhatsNewGUIDirector
    {
        private IDialogDisplay m_dialogDisplay;
        public ZennoNix.Common.MessagesGUIContainer m_messagesGUI;

        public WhatsNewGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
        {
            IxleNor.Debug.Assert(dialogDisplay != null);

            m_dialogDisplay = dialogDisplay;
            m_messagesGUI = messagesGUI;
        }

        public void ShowWhatsNew(ZennoNix.UserProfile.UPWhatsNewEvent whatsNewEvent)
        {
            WindowController<iGUISmartPrefab_WhatsNewPopup> windowController = new WindowController<iGUISmartPrefab_WhatsNewPopup>(m_dialogDisplay);
            // The title and description are set after Show, on the dialog the controller exposes.
            windowController.Show();
            windowController.Dialog.SetTitle(Localization.Translate("IDS_WHATS_NEW_SCREEN_TITLE"));
            windowController.Dialog.SetDescription(whatsNewEvent.NewChanges);
        }
    }
}
