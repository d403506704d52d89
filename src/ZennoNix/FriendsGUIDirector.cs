/*
 * Sits between the friends logic and the widgets. Panel clicks are re-raised as this class's
 * events, and panel edits are forwarded to the panel script. Each question or information dialog
 * is built here and recorded in m_dialogs with its controller. The caller receives the dialog in
 * its callbacks and passes it back to a Hide* method, which looks up the controller and hides it.
 * Reset hides whatever is still recorded and unhooks the panel. Without a panel (the two-argument
 * constructor), each panel call is a no-op and IsFriendObjectPresent returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
using ZennoNix.Common;

namespace ZennoNix
{
	/// <summary>
	/// The friends GUI: the friends panel (on the management screen; the fishing screen has none), the popups of a
	/// neighbour or a pending request, and the friendship dialogs. A dialog is handed to its callbacks and closed
	/// through the Hide* call given it.
	/// </summary>
	public class FriendsGUIDirector
	{
		private readonly IDialogDisplay m_dialogDisplay;
		private readonly SmartPrefab<iGUISmartPrefab_FriendsPanel> m_panel;
		/// <summary>
		/// Maps each open dialog to its controller, for HideDialog and Reset. Question dialogs drop
		/// out on dismissal; information dialogs stay until a Hide* call or Reset.
		/// </summary>
		private readonly Dictionary<IDialog, IDialogController> m_dialogs = new Dictionary<IDialog, IDialogController>();

		public MessagesGUIContainer m_messagesGUI;

		public event Action AddFriendClicked;
		public event Action<iGUISmartPrefab_FriendObject> FriendClicked;
		public event Action<iGUISmartPrefab_FriendObject> PendingFriendClicked;

		public FriendsGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messagesGUI)
			: this(dialogDisplay, null, messagesGUI)
		{
		}

		/// <summary>
		/// The panel's click events are hooked here and unhooked only in Reset. Until Reset runs,
		/// the panel keeps a reference to this director and keeps raising its events.
		/// </summary>
		public FriendsGUIDirector(IDialogDisplay dialogDisplay, SmartPrefab<iGUISmartPrefab_FriendsPanel> panel, MessagesGUIContainer messagesGUI)
		{
			m_dialogDisplay = dialogDisplay;
			m_panel = panel;
			m_messagesGUI = messagesGUI;
			if (m_panel != null)
			{
				m_panel.Script.AddFriendClicked += OnAddFriendClicked;
				m_panel.Script.FriendClicked += OnFriendClicked;
				m_panel.Script.PendingFriendClicked += OnPendingFriendClicked;
			}
		}

		/// <summary>Lets go of the panel and closes the dialogs still open.</summary>
		public void Reset()
		{
			// The Script test skips unhooking when the panel script no longer exists.
			if (m_panel != null && m_panel.Script)
			{
				m_panel.Script.AddFriendClicked -= OnAddFriendClicked;
				m_panel.Script.FriendClicked -= OnFriendClicked;
				m_panel.Script.PendingFriendClicked -= OnPendingFriendClicked;
			}
			// Loops over a copy, so a Hide that fires Dismissed and removes its entry from
			// m_dialogs does not break the enumeration.
			foreach (IDialogController controller in new List<IDialogController>(m_dialogs.Values))
			{
				controller.Hide();
			}
			// Clears any entries left, such as information dialogs, whose dismissal does not
			// remove them.
			m_dialogs.Clear();
		}

		#region Panel

		public void SetPanelObjects(iGUISmartPrefab_FriendsPanel.FriendModel[] requested, iGUISmartPrefab_FriendsPanel.FriendModel[] friends)
		{
			if (m_panel != null)
			{
				m_panel.Script.SetObjects(requested, friends);
			}
		}

		public void AddRequestedFriends(iGUISmartPrefab_FriendsPanel.FriendModel[] requested)
		{
			if (m_panel != null)
			{
				Array.ForEach(requested, m_panel.Script.Add);
			}
		}

		public void AddNeighbour(iGUISmartPrefab_FriendsPanel.FriendModel friend)
		{
			if (m_panel != null)
			{
				m_panel.Script.Add(friend);
			}
		}

		public void MakeRequestedFriendAsNeighbour(iGUISmartPrefab_FriendsPanel.FriendModel friend)
		{
			if (m_panel != null)
			{
				m_panel.Script.MakeNeighbour(friend);
			}
		}

		public bool IsFriendObjectPresent(string userId)
		{
			// False when there is no panel, so callers can use it as a guard on either screen.
			return m_panel != null && m_panel.Script.IsPresent(userId);
		}

		public void RemoveFriendObject(string userId)
		{
			// With no panel the assertion holds trivially. With a panel the user must be shown in
			// it, and the removal is attempted either way.
			IxleNor.Debug.Assert(IsFriendObjectPresent(userId) || m_panel == null, "Friend object to remove is not in the panel: " + userId);
			RemoveFriendObjectIfExist(userId);
		}

		public void RemoveFriendObjectIfExist(string userId)
		{
			if (m_panel != null)
			{
				m_panel.Script.Remove(userId);
			}
		}

		#endregion

		#region Popups of a friend object

		/// <summary>The neighbour's popup: visit (when allowed) and remove (when allowed).</summary>
		public void ShowFriendPopup(iGUISmartPrefab_FriendObject sender, bool isVisitButtonActive, bool canRemove,
			Action<iGUISmartPrefab_ActionSheet> visitClicked, Action<iGUISmartPrefab_ActionSheet> removeClicked)
		{
			SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
			iGUISmartPrefab_ActionSheet sheet = popup.Script;
			// Each button is added only when its flag allows. With both flags false, the sheet is
			// still created and positioned but has no buttons. Each callback receives the sheet.
			if (isVisitButtonActive)
			{
				sheet.AddButton(Localization.Translate("IDS_FRIEND_VISIT"), true, () => visitClicked(sheet));
			}
			if (canRemove)
			{
				sheet.AddButton(Localization.Translate("IDS_FRIEND_REMOVE"), true, () => removeClicked(sheet));
			}
			ShowSheet(sheet, sender);
		}

		/// <summary>The pending request's popup: send the request again, or withdraw it.</summary>
		public void ShowPendingFriendPopup(iGUISmartPrefab_FriendObject sender,
			Action<iGUISmartPrefab_ActionSheet> resendClicked, Action<iGUISmartPrefab_ActionSheet> removeClicked)
		{
			SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
			iGUISmartPrefab_ActionSheet sheet = popup.Script;
			sheet.AddButton(Localization.Translate("IDS_FRIEND_REQUEST_RESEND"), true, () => resendClicked(sheet));
			sheet.AddButton(Localization.Translate("IDS_FRIEND_REQUEST_REMOVE"), true, () => removeClicked(sheet));
			ShowSheet(sheet, sender);
		}

		private void ShowSheet(iGUISmartPrefab_ActionSheet sheet, iGUISmartPrefab_FriendObject sender)
		{
			// The sheet is sized first, then placed at the absolute rect of the friend object that
			// was clicked.
			sheet.AutoSize();
			sheet.SetPosition(sender.GetComponent<iGUIElement>().getAbsoluteRect());
		}

		#endregion

		#region Dialogs

		public void AskToRemoveFriend(string name, Texture2D avatar, Action<IDialog> yes, Action<IDialog> no)
		{
			ShowQuestion(Localization.Translate("IDS_FRIEND_REMOVE_QUESTION", name), yes, no);
		}

		public void HideRemoveFriendDialog(IDialog screen)
		{
			HideDialog(screen);
		}

		public void AskToRemovePendingFriend(Texture2D avatar, string name, Action<IDialog> yes, Action<IDialog> no)
		{
			ShowQuestion(Localization.Translate("IDS_FRIEND_REQUEST_REMOVE_QUESTION", name ?? string.Empty), yes, no);
		}

		public void HideRemovePendingFriendDialog(IDialog screen)
		{
			HideDialog(screen);
		}

		/// <summary>A neighbour has removed the player.</summary>
		public void ShowFriendRemoveUs(string name, string avatarUrl, Action<IDialog> accepted)
		{
			ShowInformation(Localization.Translate("IDS_FRIEND_REMOVED_US_TITLE"), Localization.Translate("IDS_FRIEND_REMOVED_US", name), avatarUrl, accepted);
		}

		public void HideFriendRemoveUsDialog(IDialog screen)
		{
			HideDialog(screen);
		}

		/// <summary>A request that cannot be accepted because the neighbour limit is reached.</summary>
		public void ShowFriendsLimit(string name, string avatarUrl, Action<IDialog> accepted)
		{
			ShowInformation(Localization.Translate("IDS_FRIENDS_LIMIT_TITLE"), Localization.Translate("IDS_FRIENDS_LIMIT", name), avatarUrl, accepted);
		}

		public void HideFriendsLimit(IDialog screen)
		{
			HideDialog(screen);
		}

		public void ShowFriendRequest(string name, string avatarUrl, Action<IDialog> accepted)
		{
			// Declining defaults to HideFriendRequest, so No simply closes the dialog.
			ShowFriendRequest(name, avatarUrl, accepted, HideFriendRequest);
		}

		/// <summary>Someone asks to be a neighbour: accept or decline.</summary>
		public void ShowFriendRequest(string name, string avatarUrl, Action<IDialog> accepted, Action<IDialog> declined)
		{
			ShowQuestion(Localization.Translate("IDS_FRIEND_REQUEST", name), accepted, declined);
		}

		public void HideFriendRequest(IDialog screen)
		{
			HideDialog(screen);
		}

		/// <summary>A request was answered: the new neighbour and the shiners it brings, or the refusal.</summary>
		public void ShowNewFriend(string name, string avatarUrl, bool accepted, int reward, Action<IDialog> closed)
		{
			// Picks one of three texts: declined (reward ignored), accepted with a reward above 0,
			// or accepted without one. For example, accepted with reward 5 uses
			// IDS_NEW_FRIEND_WITH_REWARD with the name and 5, while reward 0 uses IDS_NEW_FRIEND.
			// The title depends only on accepted.
			string text = !accepted ? Localization.Translate("IDS_FRIEND_DECLINED", name)
				: reward > 0 ? Localization.Translate("IDS_NEW_FRIEND_WITH_REWARD", name, reward) : Localization.Translate("IDS_NEW_FRIEND", name);
			ShowInformation(Localization.Translate(accepted ? "IDS_NEW_FRIEND_TITLE" : "IDS_FRIEND_DECLINED_TITLE"), text, avatarUrl, closed);
		}

		#endregion

		#region Messages

		public void ShowThrobber()
		{
			m_messagesGUI.ShowThrobber();
		}

		public void HideThrobber()
		{
			m_messagesGUI.HideThrobber();
		}

		public void ShowNotFBAlert()
		{
			m_messagesGUI.ShowFacebookRequiredDialog();
		}

		public void ShowLostConnection()
		{
			m_messagesGUI.ShowAlert(Localization.Translate("IDS_LOST_CONNECTION"));
		}

		public void ShowInvalidFriend()
		{
			m_messagesGUI.ShowAlert(Localization.Translate("IDS_FRIEND_INVALID"));
		}

		public void ShowCanNotVisitAlert()
		{
			m_messagesGUI.ShowAlert(Localization.Translate("IDS_FRIEND_CAN_NOT_VISIT"));
		}

		public void ShowFriendRequestAcceptingFail()
		{
			m_messagesGUI.ShowAlert(Localization.Translate("IDS_FRIEND_REQUEST_ACCEPTING_FAIL"));
		}

		public void ShowFriendProfileUnsupportedVersionFail()
		{
			m_messagesGUI.ShowUnsupportedFriendProfileVersionAlert();
		}

		public void ShowFriendProfileUnsupportedVersionFailToVisit()
		{
			m_messagesGUI.ShowUnsupportedFriendProfileVersionForVisitAlert();
		}

		#endregion

		private void ShowQuestion(string text, Action<IDialog> yes, Action<IDialog> no)
		{
			// The dialog is recorded against its controller so that HideDialog and Reset can find
			// it. Yes and No each pass the dialog to their callback.
			AlertController<iGUISmartPrefab_WarningPopup> alert = new AlertController<iGUISmartPrefab_WarningPopup>(m_dialogDisplay);
			alert.Show();
			iGUISmartPrefab_WarningPopup dialog = alert.Dialog;
			m_dialogs[dialog] = alert;
			dialog.SetTextMessage(text);
			dialog.SetButtonsCount(2);
			dialog.SetButton(0, Localization.Translate("IDS_YES"), () => yes(dialog));
			dialog.SetButton(1, Localization.Translate("IDS_NO"), () => no(dialog));
			// Dismissal only forgets the dialog; neither yes nor no is called.
			dialog.Dismissed += d => m_dialogs.Remove(dialog);
		}

		private void ShowInformation(string title, string text, string avatarUrl, Action<IDialog> accepted)
		{
			AlertController<iGUISmartPrefab_InformationPopup> alert = new AlertController<iGUISmartPrefab_InformationPopup>(m_dialogDisplay);
			alert.Show();
			iGUISmartPrefab_InformationPopup dialog = alert.Dialog;
			m_dialogs[dialog] = alert;
			dialog.SetTitle(title);
			dialog.SetDescription(text);
			dialog.SetButtonLable(Localization.Translate("IDS_OK"));
			dialog.SetIconUrl(avatarUrl);
			// Accepted runs both for the continue button and for a dismissal. The entry stays in
			// m_dialogs, so only a Hide* call or Reset removes it.
			dialog.ContinueButtonClicked += d => accepted(dialog);
			dialog.Dismissed += d => accepted(dialog);
		}

		private void HideDialog(IDialog screen)
		{
			IDialogController controller;
			// Null, or a dialog already hidden or forgotten, has no effect. The entry is removed
			// before Hide, so a Dismissed handler fired during Hide finds nothing left to remove.
			if (screen != null && m_dialogs.TryGetValue(screen, out controller))
			{
				m_dialogs.Remove(screen);
				controller.Hide();
			}
		}

		private void OnAddFriendClicked()
		{
			// Raised only when there is a subscriber; a panel click with no listener is dropped.
			if (AddFriendClicked != null)
			{
				AddFriendClicked();
			}
		}

		private void OnFriendClicked(iGUISmartPrefab_FriendObject sender)
		{
			if (FriendClicked != null)
			{
				FriendClicked(sender);
			}
		}

		private void OnPendingFriendClicked(iGUISmartPrefab_FriendObject sender)
		{
			if (PendingFriendClicked != null)
			{
				PendingFriendClicked(sender);
			}
		}
	}
}
