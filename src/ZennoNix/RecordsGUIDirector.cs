/*
 * Shows notices about records. A lost record appears as a plain alert in the messages container. A
 * new top user gets a popup through the dialog display, with one handler that closes it whether it
 * is dismissed or its button is clicked. Reset drops both references, and the popup path then
 * skips itself.
 */
using System;
using UnityEngine;
using ZennoNix.UserProfile;
using ZennoNix.Common;

namespace ZennoNix
{
	public class RecordsGUIDirector
	{
		private iGUI.IDialogDisplay m_dialogDisplay;

		public MessagesGUIContainer m_messagesGUI;

		public RecordsGUIDirector(iGUI.IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
		{
			IxleNor.Debug.Assert(dialogDisplay != null);
			m_dialogDisplay = dialogDisplay;
			m_messagesGUI = messagesGUI;
			m_dialogDisplay.ToString();
		}

		public void Reset()
		{
			m_dialogDisplay = null;
			m_messagesGUI = null;
		}

		public void ShowNoMoreRecord(string ownerName, UPMyRecord myRecord)
		{
			// The owner's name is passed as the argument of the localized text.
			string message = Localization.Translate("IDS_ALERT_RECORDS_NO_MORE_RECORD", ownerName);
			m_messagesGUI.ShowAlert(message);
		}

		public void ShowNoMoreRecordBuildingSold(string ownerName, UPMyRecord myRecord)
		{
			string message = Localization.Translate("IDS_ALERT_RECORDS_NO_MORE_RECORD_BUILDING_SOLD", ownerName);
			m_messagesGUI.ShowAlert(message);
		}

		public void ShowNewTopUser(UPRecordsProperty recordsProperty)
		{
			IxleNor.Debug.Assert(recordsProperty.Records.Objects.Length > 0, "Must have at least 1 record");
			// The first entry in Records is taken as the top user, which is why the assert demands
			// at least one record.
			UPRecord topUserRecord = recordsProperty.Records.Objects[0];
			string title = Localization.Translate("IDS_ALERT_RECORDS_NEW_TOP_USER_TITLE");
			string message = Localization.Translate("IDS_ALERT_RECORDS_NEW_TOP_USER", topUserRecord.UserName);
			ShowNewTopUserAlert(title, message);
		}

		private void ShowNewTopUserAlert(string title, string message)
		{
			// With no dialog display, for example after Reset, nothing is shown.
			if (m_dialogDisplay != null)
			{
				iGUI.SmartPrefab<iGUISmartPrefab_InformationPopup> screen = iGUI.SmartPrefab<iGUISmartPrefab_InformationPopup>.Create( m_dialogDisplay.GetContainerToDisplay() );
				screen.Script.SetTitle(title);
				screen.Script.SetDescription(message);
				screen.Script.SetButtonLable(Localization.Translate("IDS_OK"));
				screen.Script.SetIcon("PicturesQuestDialogs/quest_teach");
				screen.Script.SetStyle(false, 0);
				// The handler hides the dialog only if the display still exists, but it always
				// detaches the popup's root element.
				Action<iGUI.IDismissableDialog> continueAndClose = (dialog) =>
				{
					if (m_dialogDisplay != null)
					{
						m_dialogDisplay.HideDialog(dialog);
					}
					iGUI.iGUIExtensions.RemoveFromParent(screen.Script.GetRootElement());
				};
				// Both ways of closing share this one handler.
				screen.Script.Dismissed += continueAndClose;
				screen.Script.ContinueButtonClicked += continueAndClose;
				m_dialogDisplay.ShowPopup(screen.Script);
			}
		}
	}
}
