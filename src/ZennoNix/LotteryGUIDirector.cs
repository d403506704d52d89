/*
 * Creates and controls the lottery prize popup. ShowLotteryPrize builds the popup in the dialog
 * display's container, fills in the day number, the prize and the last-day state, forwards its
 * dismiss and share events to the caller's callbacks, and shows it. The other methods hide and
 * detach the popup, switch its root element's passive flag, or ask the messages container for the
 * Facebook-required dialog.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Common;

namespace ZennoNix
{
    public class LotteryGUIDirector
    {
        /// <summary>
        /// Public because LotteryLogicHelper passes it to the share error handler.
        /// </summary>
        public MessagesGUIContainer m_messagesGUI;

        private IDialogDisplay m_dialogDisplay;

        public LotteryGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
        {
            IxleNor.Debug.Assert(dialogDisplay != null);

            m_dialogDisplay = dialogDisplay;
            m_messagesGUI = messagesGUI;
        }

        public void ShowLotteryPrize(int daysNumber, bool isLastDay, Reward reward,
            Action<IDialog> dismissed, Action<IDialog> prizeShared)
        {
            SmartPrefab<iGUISmartPrefab_LotteryPopup> screen = SmartPrefab<iGUISmartPrefab_LotteryPopup>.Create(m_dialogDisplay.GetContainerToDisplay());
            screen.Script.SetDaysNumber(daysNumber);
            screen.Script.SetPrize(reward);
            screen.Script.SetIsLastDay(isLastDay);
            // Both forwarding delegates pass the sender, so the callbacks receive the popup itself
            // to hide or toggle.
            screen.Script.Dismissed += delegate(IDialog sender)
            {
                dismissed(sender);
            };
            screen.Script.ShareButtonClicked += delegate(IDialog sender)
            {
                prizeShared(sender);
            };
            m_dialogDisplay.ShowPopup(screen.Script);
        }

        public void HideLotteryPrize(IDialog prizeScreen)
        {
            IxleNor.Debug.Assert(prizeScreen != null);
            m_dialogDisplay.HideDialog(prizeScreen);
            // After the dialog display hides it, the popup's root element is detached from its
            // parent.
            prizeScreen.GetRootElement().RemoveFromParent();
            prizeScreen = null;
        }

        public void DisableLotteryPrize(IDialog prizeScreen)
        {
            IxleNor.Debug.Assert(prizeScreen != null);
            // LotteryLogicHelper sets this while a share is running and clears it through
            // EnableLotteryPrize on cancel or error.
            prizeScreen.GetRootElement().passive = true;
        }

        public void EnableLotteryPrize(IDialog prizeScreen)
        {
            IxleNor.Debug.Assert(prizeScreen != null);
            prizeScreen.GetRootElement().passive = false;
        }

        public void ShowNotFBAlert()
        {
            m_messagesGUI.ShowFacebookRequiredDialog();
        }
    }
}
