/*
 * Builds and shows an information popup announcing a cross-promotion reward. The popup has a
 * translated title, a description filled with the app name and reward amount, a continue label and
 * the app icon.
 */
using UnityEngine;
using System;
using iGUI;
using ZennoNix.Common;

namespace ZennoNix
{
	public class CrossPromotionGUIDirector
	{
		private IDialogDisplay m_dialogDisplay;
		public MessagesGUIContainer m_messagesGUI;

		public CrossPromotionGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
		{
			IxleNor.Debug.Assert(dialogDisplay != null);

			m_dialogDisplay = dialogDisplay;
			this.m_messagesGUI =  messagesGUI;
		}

		public void ShowCrossPromotionReward(string appName, string appIconUrl, int shinersReward, Action dismissed)
		{
			var screen = SmartPrefab<iGUISmartPrefab_InformationPopup>.Create(m_dialogDisplay.GetContainerToDisplay());
			// Attached to both Dismissed and ContinueButtonClicked. Either way of closing hides
			// the dialog, detaches the popup's root element, and then runs the caller's callback.
			Action<IDismissableDialog> actionDismissed = (dialog) => {
				if (m_dialogDisplay != null)
					m_dialogDisplay.HideDialog(dialog);
				
				screen.Script.GetRootElement().RemoveFromParent();
				dismissed();
			};

			screen.Script.SetTitle(Localization.Translate("IDS_CROSS_PROMOTION_SCREEN_TITLE"));
			screen.Script.SetDescription(string.Format(Localization.Translate("IDS_CROSS_PROMOTION_SCREEN_DESCRIPTION"), appName, shinersReward));
			screen.Script.SetButtonLable(Localization.Translate("IDS_CONTINUE"));
			screen.Script.SetIconUrl(appIconUrl);

			screen.Script.Dismissed += actionDismissed;
			screen.Script.ContinueButtonClicked += actionDismissed;

			m_dialogDisplay.ShowPopup(screen.Script);
		}
	}
}
