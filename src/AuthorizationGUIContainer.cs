using System;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Authorization;
using ZennoNix.Common;

/// <summary>
/// The login scene's GUI: the login screen with its Facebook and Guest buttons, the throbber and
/// the scene's messages. It hands itself and the messages to AuthorizationGUIDirector in Awake.
/// </summary>
public class AuthorizationGUIContainer : MonoBehaviour
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(AuthorizationGUIContainer));

	public iGUIRoot root;
	public iGUIContainer mainScreen;
	public iGUIContainer loginScreen;
	public iGUILabel loginTitleLabel;
	public iGUIButton facebookButton;
	public iGUIButton guestButton;

	private IDialogDisplay m_dialogDisplay;

	private void Awake()
	{
		root.Attach(mainScreen);
		mainScreen.Attach(loginScreen);
		loginScreen.Attach(loginTitleLabel);
		loginScreen.Attach(facebookButton);
		loginScreen.Attach(guestButton);
		loginTitleLabel.label.text = Localization.Translate("IDS_LOGIN_TITLE");
		facebookButton.label.text = Localization.Translate("IDS_LOGIN_FACEBOOK");
		guestButton.label.text = Localization.Translate("IDS_LOGIN_GUEST");
		loginScreen.setEnabled(false);

		m_dialogDisplay = new ActiveOnlyDialogDisplayImpl(mainScreen);
		AuthorizationGUIDirector.GUIContainer = this;
		AuthorizationGUIDirector.MessagesContainer = new MessagesGUIContainer(m_dialogDisplay);
	}

	public void SwitchToLoginScreen(Action facebookLoginCallback, Action guestLoginCallback)
	{
		LOG.Debug("SwitchToLoginScreen");
		facebookButton.clickCallback = caller => facebookLoginCallback();
		guestButton.clickCallback = caller => guestLoginCallback();
		loginScreen.setEnabled(true);
	}

	/// <summary>
	/// The friend's request needs a Facebook login: log in again, or go back.
	/// </summary>
	public void ShowNeedFBLoginForFriendshipAlert(Action repeatCallback, Action cancelCallback)
	{
		AuthorizationGUIDirector.MessagesContainer.ShowYesNoAlert(Localization.Translate("IDS_NEED_FB_LOGIN_FOR_FRIENDSHIP"), repeatCallback, cancelCallback);
	}

	public void ShowThrobber()
	{
		AuthorizationGUIDirector.MessagesContainer.ShowThrobber();
	}

	public void HideThrobber()
	{
		AuthorizationGUIDirector.MessagesContainer.HideThrobber();
	}
}
