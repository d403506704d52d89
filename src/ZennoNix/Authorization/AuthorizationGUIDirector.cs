/*
 * Static hub for the authorization screen: it holds the GUI container, the messages container and
 * the logic director, which other code assigns through the properties. Screen, alert and throbber
 * calls are forwarded to the GUI container, so GUIContainer must be set before any of them is
 * used. ShowLoadingScreen only logs.
 */
using System;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;

using UnityEngine;
 
using log4net;
using iGUI;
 
namespace ZennoNix.Authorization
{
	public static class AuthorizationGUIDirector
	{
		#region Logging
		private static readonly ILog LOG = LogManager.GetLogger( typeof(AuthorizationGUIDirector) );
		#endregion

		#region Instance members		
		private static AuthorizationGUIContainer m_GUIContainer;
		private static Common.MessagesGUIContainer m_messagesGUIContainer;
		
		private static AuthorizationLogicDirector m_logicDirector;
		#endregion

		#region Properties
		public static AuthorizationGUIContainer GUIContainer { get { return m_GUIContainer; } set { m_GUIContainer = value; } }
		public static AuthorizationLogicDirector LogicDirector { get { return m_logicDirector; } set { m_logicDirector = value; } }
		public static Common.MessagesGUIContainer MessagesContainer { get { return m_messagesGUIContainer; } set { m_messagesGUIContainer = value; } }
		#endregion

		#region Screens
		public static void ShowLoadingScreen()
		{
			LOG.Debug( "ShowLoadingScreen" );
			// Do NOTHING
		}

		public static void ShowLoginScreen(Action facebookLoginCallback, Action guestLoginCallback)
		{
			m_GUIContainer.SwitchToLoginScreen(facebookLoginCallback, guestLoginCallback);
		}
		#endregion

		public static void ShowNeedFBLoginForFriendshipAlert(Action repeatCallback, Action cancelCallback)
		{
			m_GUIContainer.ShowNeedFBLoginForFriendshipAlert(repeatCallback, cancelCallback);
		}
		
		public static void ShowThrobber()
		{
			LOG.Debug( "ShowThrobber" );
			m_GUIContainer.ShowThrobber();
		}
		
		public static void HideThrobber()
		{
			LOG.Debug( "HideThrobber" );
			m_GUIContainer.HideThrobber();
		}
	}
}
