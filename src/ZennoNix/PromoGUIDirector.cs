/*
 * Shows a promo popup through a window controller on the dialog display, fills it with the promo's
 * content, and forwards the popup's details-clicked event to the caller's callback.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Common;

namespace ZennoNix
{
    public class PromoGUIDirector
    {
        public MessagesGUIContainer m_messagesGUI;
        
        private IDialogDisplay m_dialogDisplay;

        public PromoGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
        {
            IxleNor.Debug.Assert(dialogDisplay != null);

            m_dialogDisplay = dialogDisplay;
            m_messagesGUI = messagesGUI;
        }
        
        public void ShowPromo(UserProfile.UPPromoEvent promo, Action showDetailsClicked)
        {
            // A new controller and window are created on each call, and the director keeps no
            // reference to them.
            WindowController<iGUISmartPrefab_PromoPopup> promoWindow = new WindowController<iGUISmartPrefab_PromoPopup>(m_dialogDisplay);
            promoWindow.Show();
            promoWindow.Dialog.SetContent(promo);
            // The handler is attached after Show and SetContent. The dialog argument is dropped
            // because the caller's callback takes no parameters.
            promoWindow.Dialog.DetailsClicked += delegate(iGUI.IDismissableDialog scr)
            {
                showDetailsClicked();
            };
        }
    }
}
