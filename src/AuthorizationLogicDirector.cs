/*
 * Runs the authorization scene of the game: on Start it registers itself with
 * AuthorizationGUIDirector, sets up an emergency-events handler and then runs a chain of
 * asynchronous steps. On the first pass these are: read the startup URL, check the server's
 * minimum versions, initialize MainTimer from server time, then either a forced Facebook login or
 * an auto login. Failed auto login leads to a login screen whose buttons call OnFacebook or
 * OnGuest, and every successful login ends in LoadGameScene. The static flag s_shouldResetProfile
 * is shared by all login calls: ResetProfile sets it, and Start and LoadGameScene clear it.
 */
using System;
using System.Linq;
using IxleNor;
using IxleNor.Common;
using ZennoNix;
using ZennoNix.Authorization;
using ZennoNix.Resources;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserSession;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;
using Minigame;
 
using UnityEngine;

using log4net;

// Main class that direct authorisation part of the game application

public class AuthorizationLogicDirector : MonoBehaviour
{
	#region Logging
	private static readonly ILog LOG = LogManager.GetLogger( typeof(AuthorizationLogicDirector) );
	#endregion	
	
	#region StartupUrls
	/// <summary>
	/// Substring looked for anywhere in the startup URL; any match triggers ResetProfile before
	/// login begins.
	/// </summary>
	private static string s_profileResetGetRequest = "reset_profile=true";
	#endregion
	
	#region AdditionalLoginParams
	/// <summary>
	/// Passed to every login request made here; it is static, so it outlives this component and
	/// must be cleared explicitly, which Start and LoadGameScene do.
	/// </summary>
	private static bool s_shouldResetProfile = false;
	#endregion
	
	private ZennoNix.Common.AuthorizationEmergencyEventsHandler m_emergencyEventsHandler;

	/// <summary>
	/// Shuts down the emergency handler so it does not outlive the scene that owns it.
	/// </summary>
	private void OnDestroy()
	{
		LOG.Debug( "OnDestroy" );
		if ( m_emergencyEventsHandler != null )
		{
			m_emergencyEventsHandler.Die();
		}
		m_emergencyEventsHandler = null;
	}

	// Update is called once per frame
	private void Update()
	{
		// GetKey is true on every frame the key is held, so holding F8 repeats the reset each
		// frame; the effect is the same as a single reset.
		if ( Input.GetKey ( KeyCode.F8 ) )
		{			
			ResetProfile();		
		}
	}
	
	#region MonoBehaviour Events
	private void Start()
	{
		LOG.Debug( "Start" );
		
		// Registers this instance first, so GUI code can reach the logic director before any
		// authorization step runs.
		AuthorizationGUIDirector.LogicDirector = this;
		
		// Starts from no reset; a reset requested by the startup URL or F8 sets this flag again
		// later.
		s_shouldResetProfile = false;
		
		ResourceManager.Instance.UnloadAllLevels();
		InitEmergencyEventsHandler( AuthorizationGUIDirector.MessagesContainer );
		
		// If the scene was loaded with a missing-internet report, authorization waits until the
		// user dismisses the lost-connection alert.
		if ( SceneLoader.LoginParams != null && SceneLoader.LoginParams.ReportMissingInternet )
		{
			AuthorizationGUIDirector.MessagesContainer.ShowLostConnectionOnFishingAlert(
				() =>
				{
					BeginAuthorization();
				});
		}
		else
		{
			BeginAuthorization();
		}
	}

	/// <summary>
	/// Login-screen guest button handler; if a saved Facebook profile makes Facebook the better
	/// choice, asks the user first.
	/// </summary>
	public void OnGuest()
	{
		LOG.Debug( "OnGuest" );
		if ( IsFBLoginPrefered() )
		{
			AuthorizationGUIDirector.MessagesContainer.ShowFBProgressExists(
				() =>
				{
					// Continue guest login
					OnGuestLogin();
				},
				() =>
				{
					// Switch to fb login
					OnFacebook();
				});
		}
		else
		{
			OnGuestLogin();
		}
	}
	#endregion
	
	/// <summary>
	/// Guest login always loads the game with an empty event list; the throbber stays up for the
	/// whole request and is hidden on both outcomes.
	/// </summary>
	private void OnGuestLogin()
	{
		AuthorizationGUIDirector.ShowThrobber();
		UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		usManager.LoginGuest( s_shouldResetProfile, 
			( USBaseLoginResult result ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				LoadGameScene( result.Profile, result.InitialProfileVersion, new UPEvent[]{} );
			},
			( USGuestLoginError error ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				
				// An unsupported profile version is treated as fatal: the only way out of the
				// alert is quitting the app.
				if ( error.Code == USGuestLoginError.ErrorCode.UnsupportedProfileVersion )
				{
					LOG.Warn( "Guest autorization has failed: " + error.Code + "/" + error.ErrorDescription );
					
					AuthorizationGUIDirector.MessagesContainer.ShowUnsupportedProfileVersionAlert(
						() => 
						{
							QuitApplication();
						});
				}
				else
				{	
					LOG.Error( "Guest autorization has failed: " + error.Code + "/" + error.ErrorDescription );		
				
					AuthorizationGUIDirector.MessagesContainer.ShowGuestLoginFailedAlert();
					// Do not return to the login awaiting screen, because guest login is automatic
				}
			});
	}
	
	/// <summary>
	/// Login-screen Facebook handler; results and errors are routed the same way as in
	/// InsistedFBLogin, except that cancelling shows nothing and simply leaves the login screen in
	/// place.
	/// </summary>
	public void OnFacebook()
	{
		LOG.Info( "OnFacebook" );
		AuthorizationGUIDirector.ShowThrobber();
		UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		usManager.LoginFacebook( s_shouldResetProfile, 
			( USBaseLoginResult result ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				LoadGameScene( result.Profile, result.InitialProfileVersion, result.InitialEvents );
			
				// The money bonus is applied after LoadGameScene has started the scene load, and
				// only when the guest account was merged into the Facebook one.
				if ( ((USLoginFBWithGuestUpgradeResult)result).IsGuestUpgraded )
				{
					GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeMoney( 10 );
				}
			},
			( USLoginFBWithGuestUpgradeError error ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				
				// Cancelling and an unsupported version are expected outcomes, so they are logged
				// at Info; every other code is logged as an error.
				if ( error.Code != USLoginFBWithGuestUpgradeError.ErrorCode.UserCancelled &&
					 error.Code != USLoginFBWithGuestUpgradeError.ErrorCode.UnsupportedProfileVersion)
				{
					LOG.Error( "FB autorization has failed: " + error.Code + "/" + error.ErrorDescription );
				}
				else
				{
					LOG.Info( "FB autorization has failed: " + error.Code + "/" + error.ErrorDescription );
				}
			
			
				// A user cancel shows no alert; an unsupported version forces quit; any other
				// error shows a failure alert whose callback does nothing.
				if ( error.Code != USLoginFBWithGuestUpgradeError.ErrorCode.UserCancelled )
				{
					if ( error.Code == USLoginFBWithGuestUpgradeError.ErrorCode.UnsupportedProfileVersion )
					{
						AuthorizationGUIDirector.MessagesContainer.ShowUnsupportedProfileVersionAlert(
							() => 
							{
								QuitApplication();
							});
					}
					else
					{
						AuthorizationGUIDirector.MessagesContainer.ShowFBLoginFailedAlert( () => {} );
					}					
				}
			});
	}
	#region Private methods
	/// <summary>
	/// The ordered startup chain runs only while MainTimer is uninitialized: URL, then version
	/// check, then timer, then login. Each step starts inside the previous step's callback. Once
	/// the timer exists, all three setup steps are skipped and auto login starts directly.
	/// </summary>
	private void BeginAuthorization()
	{
		if ( !MainTimer.IsInitialized )
		{	
			LOG.Debug( "Timer is NOT initialized, so it is needed to initialize it first" );
		
			// Sequences of operation to execute
			ProcessStartupUrl( ( bool forceFBLogin, string urlString ) => 
			{		
				CheckServerVersion( 
					// Supported version
					() =>
					{		
						InitTimer( 
							() => 
							{
								if ( forceFBLogin )
								{
									LOG.Debug( "Begin processing forced fb login" );
									// Taken when the startup URL matched a user-to-user app
									// request (see ShouldCloseFBApprequestEvents).
									InsistedFBLogin( urlString );
								}
								else
								{
									LOG.Debug( "Begin processing auto login" );
									BeginAutoLogin();
								}
							});
					},
					// Unsupported version
					() =>
					{
						AuthorizationGUIDirector.MessagesContainer.ShowUnsupportedProfileVersionAlert(
							() => 
							{
								QuitApplication();
							});
					});
			});
		}
		else
		{
			LOG.Debug( "Timer is initialized, so we will begin authorization" );
		
			BeginAutoLogin();
		}
	}
	
	/// <summary>
	/// Keeps the throbber visible while the native quit is in progress.
	/// </summary>
	private void QuitApplication()
	{
		LOG.Debug( "QuitApplication" );
	
		AuthorizationGUIDirector.ShowThrobber();
		AndroidNativeApp.Shared().QuitApplication();
	}
	
	/// <summary>
	/// Decides whether to warn a guest that Facebook progress exists. Returns false when no saved
	/// profile id starts with the fb prefix. Otherwise it returns true when there is no device id,
	/// when the guest backup is missing, empty or unparsable, or when the saved guest level is 1 or
	/// less. It returns false only when a parsable guest backup has a level above 1.
	/// </summary>
	private bool IsFBLoginPrefered()
	{
		LOG.Debug( "IsFBLoginPrefered" );
		
		string[] profileIds = ProfileBackuper.GetSharedInstance().GetSavedProfileIds();
		if ( Array.FindIndex( profileIds, (id) => id.StartsWith( CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix") ) ) == -1 )
		{
			// FB login is not prefered because there is no saved fb profile
			LOG.Debug( "IsFBLoginPrefered, there is no saved fb profile" );
			return false;
		}
		else if ( LocalAccountCredentials.GetInstance().GetDeviceID() == null )
		{
			// FB login is prefered because there was no guest login
			LOG.Debug( "IsFBLoginPrefered, first guest login" );
			return true;
		}
		else
		{
			// The guest user id is built as the guest prefix followed by the device id; that is
			// the key used to look up its backup.
			string userId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.guest_prefix") + LocalAccountCredentials.GetInstance().GetDeviceID();			
			JMProfileBackup profileBackup = ProfileBackuper.GetSharedInstance().LoadProfileBackup( userId );
			if ( profileBackup != null && profileBackup.profile != null && !profileBackup.profile.Equals( string.Empty ) )
			{
				try
				{
					UPProfile savedProfile = ProfileDeserializer.GetInstance().DeserializeProfileFromJSON( profileBackup.profile );
					if ( savedProfile.Level <= 1 )
					{
						// FB login is prefered because level is 1 or below
						LOG.Debug( "IsFBLoginPrefered, saved guest level is " + savedProfile.Level );
						return true;
					}
				}
				catch ( Newtonsoft.Json.JsonReaderException e )
				{
					LOG.WarnFormat( "Exception during parsing the profile from the backup, exception: {0}, profile: {1}", e, profileBackup.profile );
					LOG.ErrorFormat( "Not parsable profile backup will be deleted for user id: {0}", userId );
					// A backup that cannot be parsed is removed, so later checks fall into the
					// missing-backup branch instead of failing again.
					ProfileBackuper.GetSharedInstance().RemoveBackup( userId );
					
					// FB login is prefered because there was no the previous guest login
					LOG.Debug( "IsFBLoginPrefered, there is no guest login with the current device id" );
					return true;
				}
			}
			else
			{
				// FB login is prefered because there was no the previous guest login
				LOG.Debug( "IsFBLoginPrefered, there is no guest login with the current device id" );
				return true;
			}
		}
		
		// FB login is not prefered
		LOG.Debug( "IsFBLoginPrefered, fb login is not prefered" );
		return false;
	}		
	
	/// <summary>
	/// Stops any previous handler before creating a new one, so the director holds at most one live
	/// handler at a time.
	/// </summary>
	private void InitEmergencyEventsHandler( ZennoNix.Common.MessagesGUIContainer messagesContainer )
	{
		if ( m_emergencyEventsHandler != null )
		{
			m_emergencyEventsHandler.Die();
		}
		m_emergencyEventsHandler = new ZennoNix.Common.AuthorizationEmergencyEventsHandler(messagesContainer);
	}


	/// <summary>
	/// Clears the reset flag so a requested reset applies only to the login that just completed. A
	/// profile at level 1 goes to the minigame scene; any other level goes to the management scene.
	/// </summary>
	private void LoadGameScene( UPUser profile, UPVersion initialProfileVersion, UPEvent[] friendEvents )
	{
		LOG.Debug( "LoadGameScene" );
	
		AuthorizationGUIDirector.ShowThrobber();
		s_shouldResetProfile = false;
	
		if ( profile.Profile.Level == 1 )
		{
			LoadMinigGameScene();
		}
		else
		{
			LoadManagementScene();
		}
	}
	
	private void LoadManagementScene()
	{
		SceneLoader.ManagementSceneParams loadingSceneParam = new SceneLoader.ManagementSceneParams(null);
		SceneLoader.LoadManagementScene( loadingSceneParam );
	}

	
	/// <summary>
	/// The minigame always starts at the lakeMichigan fishing location, and its scene name is read
	/// from that location's XML model.
	/// </summary>
	private void LoadMinigGameScene()
	{
		MiniGameParams loadingMinigamSceneParam = new MiniGameParams();
		loadingMinigamSceneParam.Location = ZennoNix.Catalog.CatalogManager.Shared.FishingLocationsManager.GetFishingLocation("location.lakeMichigan");
		loadingMinigamSceneParam.SceneName = loadingMinigamSceneParam.Location.XmlModel.Scene;

		SceneLoader.LaunchMiniGame(loadingMinigamSceneParam);
	}

	
	/// <summary>
	/// Asks the native side for the launch URL and hands the callback a flag for a forced Facebook
	/// login together with the raw URL. A reset requested by the URL is applied before the callback
	/// runs, so the login that follows sees s_shouldResetProfile set.
	/// </summary>
	private void ProcessStartupUrl( Action<bool, string> callback )
	{
		LOG.Debug( "ProcessStartupUrl" );
	
		AndroidNativeApp.Shared().GetAppStartupUrl(
			( string urlString ) => 
			{
				LOG.Debug( "ProcessStartupUrl url: " + urlString );
				
				if ( urlString.Contains( s_profileResetGetRequest ) )
				{
					ResetProfile();
				}
				
				bool shouldProcessFBEvents = ShouldCloseFBApprequestEvents( urlString );
				LOG.Debug( "ProcessStartupUrl shouldCloseFBApprequestEvents: " + shouldProcessFBEvents );
				callback( shouldProcessFBEvents, urlString );
			});			
	}
	
	
	/// <summary>
	/// Compares the server's minimum client version, a dotted triple, with AppVersion.BundleVersion
	/// from left to right, then checks the protocol version. Example: minimum "1.2.0" against
	/// bundle [1,3,0]: the first parts are equal, then 2 &lt; 3 stops the loop as supported.
	/// Minimum "1.4.0" against [1,3,0]: 4 &gt; 3 marks it unsupported. Equal triples pass. Any
	/// exception, such as a non-numeric part, counts as unsupported. On a request error only an
	/// assert fires, and neither callback runs.
	/// </summary>
	private void CheckServerVersion( Action supportedCallback, Action unsupportedCallback )
	{
		LOG.Debug( "CheckServerVersion" );
	
		AuthorizationGUIDirector.ShowThrobber();
	
		UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		usManager.GetServerVersion( 
			( USGetServerVersionResult version ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				
				bool supported = false;
				
				string[] minClientVersion = version.MinAllowedClientVersion.Split( new char[]{ '.' } );
				
				IxleNor.Debug.Assert( minClientVersion.Length == 3, "Incorrect app version format from the server: " + version.MinAllowedClientVersion );
				IxleNor.Debug.Assert(AppVersion.BundleVersion.Length == 3, "Incorrect app version format: " + AppVersion.BundleVersionAsString );

				try
				{
					bool bundleVerSupported = true;
					// The first differing part decides; only a larger server part rejects, and
					// equal parts move on to the next one.
					for ( int i = 0; i < minClientVersion.Length; ++i )
					{
						int fromServerBundleVersionItem = Int32.Parse( minClientVersion[i] );
						if ( fromServerBundleVersionItem > AppVersion.BundleVersion[i] )
						{
							bundleVerSupported = false;
							break;
						}
						else if ( fromServerBundleVersionItem < AppVersion.BundleVersion[i] )
						{
							break;
						}	
					}
					
					// Both checks must pass: the bundle triple must meet the minimum, and the
					// server's minimum protocol number must be at most AppVersion.ProtocolVersion.
					if ( bundleVerSupported &&
						 Int32.Parse( version.MinAllowedProtocolVersion ) <= AppVersion.ProtocolVersion )
					{
						supported = true;
					}
				}
				catch ( Exception e )
				{
					LOG.Error( "Version checking exception: " + e );
					supported = false;
				}
				
				if ( supported )
				{
					supportedCallback.Invoke();
				}
				else
				{
					unsupportedCallback.Invoke();
				}	
			},
			( USGetServerVersionError error ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				IxleNor.Debug.Assert( false, "CheckServerVersion failed: " + error.Code + "/" + error.ErrorDescription );
			});
	}
	
	/// <summary>
	/// Sets MainTimer from server time before any login. BeginAuthorization relies on
	/// MainTimer.IsInitialized to skip the setup chain on later passes.
	/// </summary>
	private void InitTimer( Action completedCallback )
	{
		LOG.Debug( "InitTimer" );
	
		AuthorizationGUIDirector.ShowLoadingScreen();
		AuthorizationGUIDirector.ShowThrobber();
	
		UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		usManager.GetServerTime( 
			( USGetServerTimeResult serverTimeResult ) =>
			{				
				AuthorizationGUIDirector.HideThrobber();
				// Time is UTC
				MainTimer.InitTimer( serverTimeResult.Time );
				completedCallback.Invoke();
			},
			( USGetServerTimeError error ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				IxleNor.Debug.Assert( false, "InitTimer failed: " + error.Code + "/" + error.ErrorDescription );
			});
	}
	
	/// <summary>
	/// On success loads the game; on any failure falls back to the login screen, and an unsupported
	/// profile version also shows the quit-only alert on top of it.
	/// </summary>
	private void BeginAutoLogin()
	{
		LOG.Debug( "AuthorizationLogicDirector:BeginAutoLogin" );
		
		AutoLogin(
			( USBaseLoginResult result ) =>
			{
				LoadGameScene( result.Profile, result.InitialProfileVersion, result.InitialEvents );
			},
			( USAutoLoginError error ) =>
			{					
				AuthorizationGUIDirector.ShowLoginScreen(
					OnFacebook,
					OnGuest
				);
				
				if ( error.Code == USAutoLoginError.ErrorCode.UnsupportedProfileVersion )
				{
					AuthorizationGUIDirector.MessagesContainer.ShowUnsupportedProfileVersionAlert(
						() => 
						{
							QuitApplication();
						});
				}
			});	
	}
	
	/// <summary>
	/// Wraps UserSessionManager.AutoLogin so the throbber is hidden before the caller's callback
	/// runs, on both success and failure.
	/// </summary>
	private void AutoLogin( Action<USBaseLoginResult> successCallback, Action<USAutoLoginError> failedCallback )
	{
		LOG.Debug( "AuthorizationLogicDirector:AutoLogin" );
		
		AuthorizationGUIDirector.ShowLoadingScreen();
		AuthorizationGUIDirector.ShowThrobber();
	
		UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		usManager.AutoLogin( s_shouldResetProfile, 
			( USBaseLoginResult result ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				successCallback.Invoke( result );
			},
			( USAutoLoginError error ) =>
			{
				AuthorizationGUIDirector.HideThrobber();
				failedCallback.Invoke( error );
			});
	}
	
	/// <summary>
	/// Used when the launch URL came from a user-to-user app request. The lambda is declared as
	/// null first so it can call itself to retry after the user cancels. Cancelling offers a retry
	/// or the ordinary login screen.
	/// </summary>
	private void InsistedFBLogin( string urlString )
	{
		LOG.Debug( "InsistedFBLogin" );
		Action fbLogin = null;
		fbLogin = () =>
		{
			AuthorizationGUIDirector.ShowThrobber();	
			UserSessionManager usManager = GameObjectGameSingleton<UserSessionManager>.GetInstance();
			usManager.LoginFacebook( s_shouldResetProfile, 
				( USBaseLoginResult result ) =>
				{
					AuthorizationGUIDirector.HideThrobber();
					LoadGameScene( result.Profile, result.InitialProfileVersion, result.InitialEvents );
				
					if ( ((USLoginFBWithGuestUpgradeResult)result).IsGuestUpgraded )
					{
						GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeMoney( 10 );
					}
				},
				( USLoginFBWithGuestUpgradeError error ) =>
				{
					AuthorizationGUIDirector.HideThrobber();
					if ( error.Code != USLoginFBWithGuestUpgradeError.ErrorCode.UserCancelled &&
						error.Code != USLoginFBWithGuestUpgradeError.ErrorCode.UnsupportedProfileVersion)
					{
						LOG.Error( "FB autorization has failed: " + error.Code + "/" + error.ErrorDescription );
					}
					else
					{
						LOG.Info( "FB autorization has failed: " + error.Code + "/" + error.ErrorDescription );
					}
				
					if ( error.Code == USLoginFBWithGuestUpgradeError.ErrorCode.UserCancelled )
					{					
						AuthorizationGUIDirector.ShowNeedFBLoginForFriendshipAlert(
							() =>
							{
								fbLogin();
							},
							() =>
							{
								AuthorizationGUIDirector.ShowLoginScreen(
									OnFacebook,
									OnGuest
								);
							});
					}
					else if ( error.Code == USLoginFBWithGuestUpgradeError.ErrorCode.UnsupportedProfileVersion )
					{
						AuthorizationGUIDirector.MessagesContainer.ShowUnsupportedProfileVersionAlert(
							() => 
							{
								QuitApplication();
							});
					}
					else
					{					
						AuthorizationGUIDirector.MessagesContainer.ShowFBLoginFailedAlert( 
							() =>
							{
								// After the first failure alert is dismissed, a second failure
								// alert is shown and the login screen is opened.
								AuthorizationGUIDirector.MessagesContainer.ShowFBLoginFailedAlert();
						
								AuthorizationGUIDirector.ShowLoginScreen(
									OnFacebook,
									OnGuest
								);
							});
					}
				});
		};
		
		fbLogin();
	}
	
	/// <summary>
	/// Deletes every stored Unity PlayerPrefs entry and marks the next login request to reset the
	/// profile.
	/// </summary>
	private void ResetProfile()
	{
		LOG.Debug( "User preferences has been deleted and profile will be reseted" );
		PlayerPrefs.DeleteAll();
		s_shouldResetProfile = true;
	}

	/// <summary>
	/// True only when the parsed parameters contain notif_t equal to "app_request" and
	/// app_request_type equal to "user_to_user". If either key is missing or has another value, the
	/// result is false. Checking ContainsKey before indexing avoids a missing-key exception.
	/// </summary>
	private bool ShouldCloseFBApprequestEvents( string urlString )
	{
		LOG.Debug( "ShouldCloseFBApprequestEvents: " + urlString );
	
		var urlParams = IxleNor.Common.StringHelper.ParseUrlParameters ( urlString );
		if ( urlParams.ContainsKey( "notif_t" ) &&
			 urlParams["notif_t"].Equals( "app_request" ) &&
			 urlParams.ContainsKey( "app_request_type" ) &&
			 urlParams["app_request_type"].Equals( "user_to_user" ) )
		{
			return true;
		}
	
		return false;
	}
	#endregion
}
