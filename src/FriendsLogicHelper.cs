/*
 * Drives the friends panel: it fills the panel from the profile's friends and pending requests,
 * reacts to clicks forwarded by the GUI director, and steps incoming friend requests, responses
 * and removals through confirmation dialogs. SetGUIDirector must run before any method that
 * touches the panel, because those methods dereference m_guiDirector, and Reset undoes the event
 * subscriptions it made. Server work goes through UserSessionManager and FriendsManager with
 * callbacks, and where a throbber is shown before such a call, each callback of that call hides it
 * again. Local state is read from UserProfileManager's profile, and catalog constants supply the
 * default-friend token and id, the Facebook id prefix and the friends limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iGUI;
using IxleNor;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using ZennoNix.FBDialogs;

public partial class FriendsLogicHelper
{
	/// <summary>
	/// Avatar size in pixels, passed as width and height to every GetUserAvatarUrl call in this
	/// class, so all avatar URLs it builds ask for the same 67 by 60 image.
	/// </summary>
	private const int _avatarWidth = 67;
	private const int _avatarHeight = 60;
	/// <summary>
	/// Set once by SetGUIDirector and never replaced; every dialog, throbber and panel update in
	/// this class goes through it.
	/// </summary>
	private ZennoNix.FriendsGUIDirector m_guiDirector;
	/// <summary>
	/// Only used to tag log lines, so several helpers can be told apart in the log.
	/// </summary>
	private string m_id;
	private static log4net.ILog LOG = log4net.LogManager.GetLogger( typeof( FriendsLogicHelper ) );
	
	//---------------------
	
	public FriendsLogicHelper( string id )
	{
		m_id = id;
		LOG.Debug( "FriendsLogicHelper started: "+ m_id );
	}
	
	//---------------------
	
	public void SetGUIDirector( FriendsGUIDirector guiDirector )
	{
		// Enforces one-time wiring: a second call, or a null director, fails the assert instead of
		// subscribing the handlers twice.
		IxleNor.Debug.Assert( guiDirector != null && m_guiDirector == null );
		LOG.Debug( "FriendsLogicHelper, SetGUIDirector: "+ m_id );
		m_guiDirector = guiDirector;

		// These subscriptions are the only route by which panel clicks reach this class; Reset
		// removes the same three handlers.
		m_guiDirector.AddFriendClicked += AddNewNeighboursClicked;
		m_guiDirector.PendingFriendClicked += PendingFriendClicked;
		m_guiDirector.FriendClicked += FriendClicked;
	}

	/// <summary>
	/// Must follow SetGUIDirector, since it unsubscribes from and resets m_guiDirector without a
	/// null check.
	/// </summary>
	public void Reset()
	{
		LOG.Debug( "FriendsLogicHelper, Reset: "+ m_id );
		
		m_guiDirector.AddFriendClicked -= AddNewNeighboursClicked;
		m_guiDirector.PendingFriendClicked -= PendingFriendClicked;
		m_guiDirector.FriendClicked -= FriendClicked;
		
		m_guiDirector.Reset();
	}

	public void ShowFBFriends()
	{
		// Requests and friends are kept in separate lists because SetPanelObjects takes them as
		// two arrays, requests first.
		List<iGUISmartPrefab_FriendsPanel.FriendModel> requestedFriends = new List<iGUISmartPrefab_FriendsPanel.FriendModel>();
		List<iGUISmartPrefab_FriendsPanel.FriendModel> friends = new List<iGUISmartPrefab_FriendsPanel.FriendModel>();

		UPFriend[] friendObjects = UserProfileManager.GetInstance().GetProfile().Profile.Friends.Objects;
		// The default friend gets an empty avatar URL instead of a Facebook avatar; every other
		// friend's URL is built from its FacebookID at the fixed avatar size.
		ContainerHelper.AddRange( friends, Array.ConvertAll( friendObjects,
			friend =>
				new iGUISmartPrefab_FriendsPanel.FriendModel( friend.IsDefaultFriend(),
				                                              friend.IsDefaultFriend() ? string.Empty : FBRequestsHelper.GetUserAvatarUrl( friend.FacebookID, _avatarWidth, _avatarHeight ),
				                                              friend.UserId,
				                                              friend.Name,
				                                              friend.Attraction,
				                                              friend.Level ) ) );

		UPFriendRequest[] requestObjects = UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.Objects;
		// Pending requests use the shorter FriendModel constructor, which gets only an avatar URL
		// and a user id, so no name, attraction or level is shown for them.
		ContainerHelper.AddRange( requestedFriends, Array.ConvertAll( requestObjects,
			request =>
				new iGUISmartPrefab_FriendsPanel.FriendModel( FBRequestsHelper.GetUserAvatarUrl( request.FacebookID, _avatarWidth, _avatarHeight ),
				                                              request.UserId ) ) );

		m_guiDirector.SetPanelObjects( requestedFriends.ToArray(), friends.ToArray() );
	}

	/// <summary>
	/// Guest sessions get an alert instead of the invite flow, so AddNewNeighbours only runs for
	/// non-guest users from this handler.
	/// </summary>
	public void AddNewNeighboursClicked()
	{
		if( UserSessionManager.GetInstance().IsUserAGuest() )
		{
			m_guiDirector.ShowNotFBAlert();
		}
		else
		{
			AddNewNeighbours();
		}
	}
	
	public void AddNewNeighbours()
	{
		// The throbber stays up until one of the three RequestNewFriends callbacks below hides it.
		m_guiDirector.ShowThrobber();
		
		// Collects the Facebook ids of current friends and of pending requests into one list that
		// is handed to RequestNewFriends.
		List<string> friendList = new List<string>();

		UPFriend[] friendsObjects = UserProfileManager.GetInstance().GetProfile().Profile.Friends.Objects.ToArray();
		ContainerHelper.AddRange( friendList, Array.ConvertAll( friendsObjects, friend => friend.FacebookID ) );

		UPFriendRequest[] requestsObjects = UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.Objects.ToArray();
		ContainerHelper.AddRange( friendList, Array.ConvertAll( requestsObjects, friend => friend.FacebookID ) );

		// The default friend is stored under the standard friend token, so the token is dropped
		// from the list; List.Remove drops only its first occurrence.
		friendList.Remove( CatalogManager.Shared.ConstantsManager.GetStringConstant( "const.standard_friend_token" ) );

		RequestHelper.RequestNewFriends( friendList.ToArray(),
			( requestId, recipientIDs, recipientNames ) =>
			{
				LOG.Debug( "RequestNewFriends success: " + requestId );
				AddRequestedFriends( requestId, recipientIDs, recipientNames );
				m_guiDirector.HideThrobber();
			},
			() =>
			{
				LOG.Debug( "RequestNewFriends cancelled" );
				m_guiDirector.HideThrobber();
			},
			( error ) =>
			{
				LOG.Info( "RequestNewFriends failed: " + error );
				// Certificate problems get their own message; any other error shows the generic
				// inviting-failed message.
				if( ShareingHelper.IsCertificateProblem( error ) )
				{
					m_guiDirector.m_messagesGUI.ShowFriendInvitingFailedCertProblem();
				}
				else
				{
					m_guiDirector.m_messagesGUI.ShowFriendInvitingFailed();
				}
				
				m_guiDirector.HideThrobber();
			} );
	}
	
	private void PendingFriendClicked( iGUISmartPrefab_FriendObject sender )
	{
		LOG.Debug( "PendingFriendClicked: "+ sender.UserID );
		ShowPendingFriendPopup( sender );
	}

	private void FriendClicked( iGUISmartPrefab_FriendObject sender )
	{
		LOG.Debug( "FriendClicked: "+ sender.UserID );
		ShowFriendPopup( sender );
	}

	/// <summary>
	/// Works out which buttons the friend popup enables, then wires the visit and remove callbacks
	/// to the id chosen here.
	/// </summary>
	private void ShowFriendPopup( iGUISmartPrefab_FriendObject sender )
	{
		string friendId = sender.UserID;
		bool canRemoveFriend = true;

		UPUser visitingFriend = FriendVisitingManager.GetInstance().FriendUser;
		
		string visitingFriendId = null;
		if( visitingFriend != null )
		{
			visitingFriendId = visitingFriend.UserId;
			// A friend whose farm is being visited right now cannot be removed from this popup.
			if( visitingFriendId.Equals( friendId ) )
			{
				canRemoveFriend = false;
			}
		}
				
		string defaultFriendId = CatalogManager.Shared.ConstantsManager.GetStringConstant( "const.standard_friend_token" );
		// The panel holds the default friend under the token, while visiting needs the real
		// standard friend id, so friendId is swapped here and the callbacks below capture the
		// swapped value.
		if( friendId == defaultFriendId )
		{
			canRemoveFriend = false;
			friendId = CatalogManager.Shared.ConstantsManager.GetStringConstant( "const.standard_friend_id" );
		}
		
		
		// Compared after the swap: when visiting the default friend, visitingFriendId is the
		// standard id, sender.UserID is the token, and after the swap both match, so the visit
		// button is turned off.
		bool isVisitFriendButtonActive = visitingFriendId != friendId;

		m_guiDirector.ShowFriendPopup( sender, isVisitFriendButtonActive, canRemoveFriend,
			popup =>
			{
				popup.Dismiss();
				// Connectivity is checked when the button is pressed, not when the popup opens;
				// offline, the popup is still dismissed and only the lost-connection message
				// appears.
				if( UserSessionManager.GetInstance().IsInternetAvailable )
				{
					VisitFriend( friendId );
				}
				else
				{
					m_guiDirector.ShowLostConnection();
				}
			},
			popup =>
			{
				popup.Dismiss();
				// The avatar texture is taken from the clicked panel object so the confirmation
				// dialog can reuse the already loaded image.
				RemoveFriend( friendId, sender.GetImageTexture() );
			} );
	}

	private void RemoveFriend( string friendId, Texture2D avatarTexture )
	{
		LOG.Info( "RemoveFriend: "+ friendId );
		// This lookup goes through Friends rather than GetProfile(), and a friend no longer present
		// ends the removal here.
		UPFriend friend = UserProfileManager.GetInstance().Friends.Profile.Friends.GetObjectByIdentifier( friendId );
		if( friend == null )
		{
			LOG.Warn( "RemoveFriend, friend is not found: "+ friendId );
			return;
		}
		m_guiDirector.AskToRemoveFriend( friend.Name, avatarTexture, 
		                                screen => 
		                                {
			// Offline, the confirmation dialog stays open behind the lost-connection message, so
			// the user can retry or cancel.
			if( UserSessionManager.GetInstance().IsInternetAvailable )
			{
				m_guiDirector.HideRemoveFriendDialog( screen );
			
				// Removal goes to FriendsManager first, then the panel object is dropped by the
				// same user id; RemoveFriendObjectIfExist does not need the object to still be
				// present.
				FriendsManager.GetInstance().RemoveFriend( friend.UserId );
			
				m_guiDirector.RemoveFriendObjectIfExist( friend.UserId );
			}
			else
			{
				m_guiDirector.ShowLostConnection();
			}
			},
		                                screen =>
		                                {
			m_guiDirector.HideRemoveFriendDialog( screen );
		} );
	}

	private void ShowPendingFriendPopup( iGUISmartPrefab_FriendObject sender )
	{
		string friendId = sender.UserID;
		// Same layout as the friend popup: the first callback resends the request, the second asks
		// to cancel it.
		m_guiDirector.ShowPendingFriendPopup( sender,
			popup =>
			{
				popup.Dismiss();
				if( UserSessionManager.GetInstance().IsInternetAvailable )
				{
					ResendPendingFriendRequest( friendId );
				}
				else
				{
					m_guiDirector.ShowLostConnection();
				}
			},
			popup =>
			{
				popup.Dismiss();
				RemovePendingFriend( friendId, sender.GetImageTexture() );
			} );
	}

	private void RemovePendingFriend( string friendId, Texture2D avatarTexture )
	{
		LOG.Info( "RemovePendingFriend: "+ friendId );

		UPFriendRequest friendRequest = UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.GetObjectByIdentifier( friendId );
		// A request that is already gone still gets the confirmation dialog, only with a null
		// name.
		string friendName = null;
		if( friendRequest != null )
		{
			friendName = friendRequest.Name;
		}
		m_guiDirector.AskToRemovePendingFriend( avatarTexture, friendName,
			screen =>
			{
				if( UserSessionManager.GetInstance().IsInternetAvailable )
				{
					m_guiDirector.HideRemovePendingFriendDialog( screen );
					
					// Existence is checked again at confirm time, because the request may have
					// been resolved while the dialog was open; in that case nothing is removed and
					// the dialog just closes.
					if( UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.IsObjectExists( friendId ) )
					{
						FriendsManager.GetInstance().RemovePendingFriend( friendId );
					
						m_guiDirector.RemoveFriendObjectIfExist( friendId );
					}
				}
				else
				{
					m_guiDirector.ShowLostConnection();
				}
			},
			screen =>
			{
				m_guiDirector.HideRemovePendingFriendDialog( screen );
			} );
	}

	private void ResendPendingFriendRequest(string friendUserId)
	{
		UPFriendRequest friendRequest = UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.GetObjectByIdentifier( friendUserId );
		// A request resolved or removed before the resend is not posted again.
		if( friendRequest == null )
		{
			LOG.Warn( "Repeated Friend Request is not found: "+ friendUserId );
			return;
		}
		// The event is rebuilt from the stored RequestId and posted to the same user id the
		// request is kept under.
		UPFriendRequestEvent requestEvent = UserProfileManager.GetInstance().Friends.CreateFriendRequestEvent( friendRequest.RequestId );
		UserSessionManager.GetInstance().PostCustomEvent( friendUserId, requestEvent, result =>
			{
				LOG.Debug( "Post Repeated Friend Request has successed: "+ friendUserId );
			}, error =>
			{
				// Lost connection and expired session are logged only as warnings, every other
				// code as an error; neither path shows anything to the user.
				if( error.Code == USBaseSessionalRequestError.ErrorCode.LostConnection || error.Code == USBaseSessionalRequestError.ErrorCode.SessionExpired )
				{
					LOG.Warn( "Post Repeated Friend Request has failed: "+ error +"/"+ friendUserId );
				}
				else
				{
					LOG.Error( "Post Repeated Friend Request has failed: "+ error +"/"+ friendUserId );
				}
			} );
	}
	
	private void VisitFriend( string friendUserId )
	{
		// GetUserProfiles takes an id array, so the single friend id is wrapped in a one-element
		// array.
		string[] userIds = new string[1] { friendUserId };
		
		m_guiDirector.ShowThrobber();
		UserSessionManager.GetInstance().GetUserProfiles( userIds,
			result =>
			{
				LOG.Info( "Successfully got profile for friend: "+ friendUserId );
				
				// The throbber is hidden before the result is checked, so each of the three
				// branches below starts with it gone.
				m_guiDirector.HideThrobber();

				if (result.Profiles == null || result.Profiles.Length == 0)
				{
					LOG.InfoFormat("Friend ({0}) profile is not found", friendUserId);
					m_guiDirector.ShowInvalidFriend();
				}
				else if( UserProfileManager.GetInstance().GetProfile().Profile.FormatVersion >= result.Profiles[0].Profile.FormatVersion )
				{
					UPFriend friend = UserProfileManager.GetInstance().Friends.GetFriendById( friendUserId );
					// The fetched profile is the latest data, so the friend's stored level and
					// attraction are refreshed from it before the visit.
					friend.Level = result.Profiles[0].Profile.Level;
					friend.Attraction = result.Profiles[0].Profile.Attraction;

					UserProfileManager.GetInstance().UpdateProfile(); // for friends
				
					// send analytics event:
					GameEventsManager.SharedInstance.OnVisitFriend( friend );

					// Loads the visitor scene with the fetched profile, leaving this panel.
					SceneLoader.LoadManagementSceneVisitorMode( result.Profiles[0] );
				}
				else
				{
					LOG.InfoFormat( "Friend ({0}) visiting has been failed, unsupported format version: {1}", friendUserId, result.Profiles[0].Profile.FormatVersion );
					m_guiDirector.ShowFriendProfileUnsupportedVersionFailToVisit();
				}
			},
			error =>
			{
				LOG.Warn( "Could not get profile for friend: "+ friendUserId );

				m_guiDirector.HideThrobber();
				m_guiDirector.ShowCanNotVisitAlert();
			} );
	}

	public bool IsFriendRequestsAvailable()
	{
		return FriendsManager.GetInstance().IsFriendRequestsAvailable();
	}

	public bool IsFriendResponseAvailable()
	{
		return FriendsManager.GetInstance().IsFriendResponseAvailable();
	}

	public bool IsPendingFBFriendRequestAvailable()
	{
		return FriendsManager.GetInstance().IsPendingFBFriendRequestAvailable();
	}

	public bool IsFriendRemoveEventAvailable()
	{
		return FriendsManager.GetInstance().IsFriendRemoveEventAvailable();
	}
	
	/// <summary>
	/// FetchFriendRemoveEvent takes the next removal event; the dialog shows who removed us and
	/// clears that friend when acknowledged.
	/// </summary>
	public void ShowFriendRemoveDialog()
	{
		UPFriendRemoveEvent friendRemoveEvent = FriendsManager.GetInstance().FetchFriendRemoveEvent();

		LOG.Info( "ShowFriendRemoveDialog: " + friendRemoveEvent );
		
		// The event's UserID carries the Facebook prefix; stripping it (every occurrence, as
		// Replace does) leaves the bare Facebook id needed for the avatar URL, while the panel
		// object below is still looked up by the full prefixed id.
		string friendId = friendRemoveEvent.UserID.Replace( CatalogManager.Shared.ConstantsManager.GetStringConstant( "const.fb_prefix" ), string.Empty );
		m_guiDirector.ShowFriendRemoveUs( friendRemoveEvent.UserName, FBRequestsHelper.GetUserAvatarUrl( friendId, _avatarWidth, _avatarHeight ),
		                                 screen =>
		                                 {
			LOG.Info( "ShowFriendRemoveDialog accepted" );
			
			// The event is processed only when the user accepts the dialog, not when it is shown.
			FriendsManager.GetInstance().ProcessFriendRemoveEvent();
			m_guiDirector.RemoveFriendObjectIfExist( friendRemoveEvent.UserID );
			m_guiDirector.HideFriendRemoveUsDialog( screen );
		});
	}
	
	public void ShowFriendRequestDialog()
	{
		// Unlike the removal flow, the request event is read here without fetching; it is later
		// declined, accepted or skipped through FriendsManager.
		UPFriendRequestEvent friendRequest = FriendsManager.GetInstance().GetFriendRequestEvent();
		LOG.Debug( "ShowFriendRequestDialog: "+ friendRequest );
		// At the friends limit the request is not offered at all: the limit dialog's only callback
		// declines it.
		if( IsFriendsLimitExceed() )
		{
			m_guiDirector.ShowFriendsLimit( friendRequest.UserName, FBRequestsHelper.GetUserAvatarUrl( friendRequest.FacebookID, _avatarWidth, _avatarHeight ),
			                               screen => 
			                               {
				LOG.Debug( "Friend request declined due to limit: " + friendRequest.UserID + "/" + friendRequest.UserName );
				FriendsManager.GetInstance().DeclineFriendRequest( friendRequest );
				m_guiDirector.HideFriendsLimit( screen );
			});
		}
		else
		{
			UserSessionManager.GetInstance().GetUserProfiles( new string[]{friendRequest.UserID},
			                                                 result =>
			                                                 {
				// With no profile found for the sender, the event is skipped so the queue can move
				// on, and no dialog is shown.
				if( result.Profiles == null || result.Profiles.Length == 0 )
				{
					LOG.Warn( "Friend request profile is not found: " + friendRequest.UserID );
					FriendsManager.GetInstance().SkipProcessingFriendRequestEvent();
					return;
				}
				// One user id was asked for, so exactly one profile is expected;
				// ShowFriendRequestDialog_OnProfileRequestSuccess later reads only Profiles[0].
				IxleNor.Debug.Assert( result.Profiles.Length == 1, "Accepted friend profile has not created" );
				ShowFriendRequestDialog_OnProfileRequestSuccess( result, friendRequest );
			},
			                                                 error =>
			                                                 {
				ShowFriendRequestDialog_OnProfileRequestFailed( error );
			} );	
		}
	}
	
	private void ShowFriendRequestDialog_OnProfileRequestSuccess(USGetProfilesResult result, UPFriendRequestEvent friendRequest)
	{
		m_guiDirector.ShowFriendRequest( friendRequest.UserName, FBRequestsHelper.GetUserAvatarUrl( friendRequest.FacebookID, _avatarWidth, _avatarHeight ),
		                                 screen =>
		                                 {
			ShowFriendRequestDialog_OnProfileRequestSuccess_OnRequestAccepted( result, friendRequest, screen );
		},
		                                 screen =>
		                                 {
			LOG.Debug( "Friend request declined: " + friendRequest.UserID + "/" + friendRequest.UserName );
			FriendsManager.GetInstance().DeclineFriendRequest( friendRequest );
			m_guiDirector.HideFriendRequest( screen );
		} );
	}
	
	/// <summary>
	/// Accepts the request through FriendsManager with the sender's fetched profile and the reward,
	/// then updates the panel and shows the new-friend dialog.
	/// </summary>
	private void ShowFriendRequestDialog_OnProfileRequestSuccess_OnRequestAccepted(USGetProfilesResult result, UPFriendRequestEvent friendRequest, IDialog screen)
	{
		// The reward is worked out before accepting, so it reflects the friend count without the
		// new friend, and the same amount is passed to AcceptFriendRequest, shown, and granted.
		int reward = GetShinersAmountForNewFriend();
		m_guiDirector.ShowThrobber();
		FriendsManager.GetInstance().AcceptFriendRequest( friendRequest, result.Profiles[0], reward,
		                                                 ( friend ) =>
		                                                 {
			LOG.Debug("Friend request accepted: " + friend);
			// If the sender is already on the panel, for example as one of our pending requests,
			// that object is turned into a neighbour; otherwise a new neighbour object is added.
			if (m_guiDirector.IsFriendObjectPresent(friend.UserId))
			{
				m_guiDirector.MakeRequestedFriendAsNeighbour (new iGUISmartPrefab_FriendsPanel.FriendModel (friend.IsDefaultFriend(), FBRequestsHelper.GetUserAvatarUrl (friend.FacebookID, _avatarWidth, _avatarHeight), friend.UserId, friend.Name, friend.Attraction, friend.Level));
			}
			else
			{
				m_guiDirector.AddNeighbour( new iGUISmartPrefab_FriendsPanel.FriendModel( friend.IsDefaultFriend(), FBRequestsHelper.GetUserAvatarUrl( friend.FacebookID, _avatarWidth, _avatarHeight ), friend.UserId, friend.Name, friend.Attraction, friend.Level ) );
			}
			
			m_guiDirector.HideThrobber();
			
			// The request dialog closes only after the panel is updated; the new-friend dialog
			// then takes its place.
			m_guiDirector.HideFriendRequest( screen );
			m_guiDirector.ShowNewFriend( friendRequest.UserName, FBRequestsHelper.GetUserAvatarUrl( friendRequest.FacebookID, _avatarWidth, _avatarHeight ), true, reward,
			                            newFriendScreen =>
			                            {
				m_guiDirector.HideFriendRequest( newFriendScreen );
				
				// The shiners are granted when the new-friend dialog is closed, and only for a
				// positive amount, which GetShinersAmountForNewFriend often yields as zero.
				if( reward > 0 )
				{
					UserProfileManager.GetInstance().Inventory.ReceiveShinersReward(reward);
				}
			});
		},
		                                                 () =>
		                                                 {
			LOG.Warn( "Friend request accepted failed." );
			m_guiDirector.HideThrobber();
			// On failure the request dialog is closed too, so the user is left with only the
			// failure message.
			m_guiDirector.HideFriendRequest( screen );
			m_guiDirector.ShowFriendRequestAcceptingFail();
		} );
	}
	
	private void ShowFriendRequestDialog_OnProfileRequestFailed( USGetProfilesError error )
	{
		// An unsupported profile version shows a message but does not skip the event; any other
		// error skips it via SkipProcessingFriendRequestEvent.
		if( error.Code == USGetProfilesError.ErrorCode.UnsupportedVersions )
		{
			LOG.Warn( "Friend request accepted failed, unsupported profile version." );
			m_guiDirector.ShowFriendProfileUnsupportedVersionFail();
		}
		else
		{
			FriendsManager.GetInstance().SkipProcessingFriendRequestEvent();
		}
	}

	public void ShowFriendResponseDialog()
	{
		// FetchFriendResponseEvent takes the next answer to a request we sent; the reward is
		// computed right after, before ProcessFriendResponse can add the friend to the profile.
		UPFriendResponseEvent friendResponse = FriendsManager.GetInstance().FetchFriendResponseEvent();
		
		LOG.Debug( "ShowFriendResponseDialog: "+ friendResponse );

		int reward = GetShinersAmountForNewFriend();
		
		FriendsManager.GetInstance().ProcessFriendResponse( friendResponse,
		                                                   ( friend, requests ) =>
		                                                   {
			// The first callback is expected to get a friend exactly when the response was an
			// acceptance, and null for a decline.
			IxleNor.Debug.Assert( friendResponse.Accepted == (friend != null), "ProcessFriendResponse return unexpected friend" );
			ShowFriendResponseDialog_OnProcessFriendResponseResult( friendResponse, friend, reward, requests );
		},
		                                                   () =>
		                                                   {
			LOG.Warn( "Friend response process failed, unsupported profile version." );
			m_guiDirector.ShowFriendProfileUnsupportedVersionFail();
		},
		                                                   () =>
		                                                   {
			LOG.Warn( "Friend response process failed, unknown error." );
		} );
	}

	private void ShowFriendResponseDialog_OnProcessFriendResponseResult(UPFriendResponseEvent friendResponse, UPFriend friend, int reward, UPFriendRequest[] requests)
	{
		// Accepted: one panel object becomes the neighbour. Declined: every matching request
		// object is removed.
		if( friendResponse.Accepted && friend != null )
		{
			if( requests.Length == 0 )
			{
				// With no matching request objects on record, the panel object is converted using
				// the friend's own ids.
				m_guiDirector.MakeRequestedFriendAsNeighbour( new iGUISmartPrefab_FriendsPanel.FriendModel( friend.IsDefaultFriend(), FBRequestsHelper.GetUserAvatarUrl( friend.FacebookID, _avatarWidth, _avatarHeight ), friend.UserId, friend.Name, friend.Attraction, friend.Level ) );
			}
			else
			{
				// With several requests for the same person, the first one's panel object becomes
				// the neighbour, keeping its UserId and FacebookID, and the other request objects
				// are removed; for three requests, one is converted and two are removed.
				UPFriendRequest mainRequest = requests[0];
				List<UPFriendRequest> otherRequest = new List<UPFriendRequest>( requests );
				otherRequest.Remove( mainRequest );
				
				m_guiDirector.MakeRequestedFriendAsNeighbour( new iGUISmartPrefab_FriendsPanel.FriendModel( friend.IsDefaultFriend(), FBRequestsHelper.GetUserAvatarUrl( mainRequest.FacebookID, _avatarWidth, _avatarHeight ), mainRequest.UserId, friend.Name, friend.Attraction, friend.Level ) );
				foreach( UPFriendRequest otherFriend in otherRequest )
				{
					m_guiDirector.RemoveFriendObject( otherFriend.UserId );
				}
			}
			
			GameEventsManager.SharedInstance.OnFriendWasResponded( friend, reward );
		}
		else
		{
			foreach( UPFriendRequest request in requests )
			{
				m_guiDirector.RemoveFriendObject( request.UserId );
			}
		}
		
		// The dialog is shown for both outcomes, passing the accepted flag and the reward, but the
		// shiners are granted on close only for an accepted response with a positive reward.
		m_guiDirector.ShowNewFriend( friendResponse.UserName, FBRequestsHelper.GetUserAvatarUrl( friendResponse.FacebookID, _avatarWidth, _avatarHeight ), friendResponse.Accepted, reward,
		                            screen =>
		                            {
			m_guiDirector.HideFriendRequest( screen );
			
			if (friendResponse.Accepted && reward > 0)
			{
				UserProfileManager.GetInstance().Inventory.ReceiveShinersReward(reward);
			}
		} );
	}

	public void ShowPendingFBFriendRequestDialog()
	{
		UPFriendRequest friendRequest = FriendsManager.GetInstance().GetPendingFBFriendRequest();
		LOG.Info("ShowPendingFBFriendRequestDialog: "+ friendRequest);
		
		// No pending Facebook request means there is nothing to show; the branches below only log
		// details.
		if(friendRequest == null)
		{
			LOG.Info("ShowPendingFBFriendRequestDialog: friendRequest is null");
			return;
		}
		else
		{
			LOG.Info("ShowPendingFBFriendRequestDialog: friendRequest is not null");
			LOG.Info("ShowPendingFBFriendRequestDialog: "+ friendRequest);

			if(friendRequest.Name == null)
			{
				LOG.Info("ShowPendingFBFriendRequestDialog: friendRequest.Name is null");
			}
			else
			{
				LOG.Info("ShowPendingFBFriendRequestDialog: friendRequest.Name is not null");
				LOG.Info("ShowPendingFBFriendRequestDialog, friendRequest.Name: " + friendRequest.Name );
			}
		}
			
		// A request from someone who is already a friend or already has a pending request is
		// treated as handled: all pending Facebook requests from that user are closed without a
		// dialog.
		if( UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.IsObjectExists( friendRequest.UserId ) ||
			UserProfileManager.GetInstance().GetProfile().Profile.Friends.IsObjectExists( friendRequest.UserId ) )
		{
			LOG.Info( "Request from this user has been already processed: "+ friendRequest.UserId );
			FriendsManager.GetInstance().ClosePendingFBFriendRequestsFromUser( friendRequest.UserId );
			return;
		}
		
		// At the limit, the only option is the limit dialog, which closes the user's pending
		// requests when dismissed.
		if( IsFriendsLimitExceed() )
		{
			m_guiDirector.ShowFriendsLimit( friendRequest.Name, FBRequestsHelper.GetUserAvatarUrl( friendRequest.FacebookID, _avatarWidth, _avatarHeight ),
			                               (screen) =>
			                               {
				LOG.Debug( "Friend request declined due to limit: " + friendRequest.UserId + "/" + friendRequest.Name );
				FriendsManager.GetInstance().ClosePendingFBFriendRequestsFromUser( friendRequest.UserId );
				m_guiDirector.HideFriendsLimit( screen );
			});
		}
		else
		{
			m_guiDirector.ShowFriendRequest( friendRequest.Name, FBRequestsHelper.GetUserAvatarUrl( friendRequest.FacebookID, _avatarWidth, _avatarHeight ),
			                                (screen) =>
			                                {
				LOG.InfoFormat("ShowPendingFBFriendRequestDialog, request has been accepted, UserId {0}", friendRequest.UserId);
				
				m_guiDirector.ShowThrobber();
				// Accepting first posts a friend-request event to the sender; the request is
				// recorded locally only after the post succeeds.
				UPFriendRequestEvent requestEvent = UserProfileManager.GetInstance().Friends.CreateFriendRequestEvent( friendRequest.RequestId );
				UserSessionManager.GetInstance().PostCustomEvent( friendRequest.UserId, requestEvent,
				                                                 result =>
				                                                 {
					LOG.InfoFormat("ShowPendingFBFriendRequestDialog, PostCustomEvent completed, UserId {0}", friendRequest.UserId);
					// Recorded with isInvited false; AddFriendRequest returns the request objects
					// created, each of which becomes a pending object on the panel.
					UPFriendRequest[] requests = UserProfileManager.GetInstance().Friends.AddFriendRequest( friendRequest.RequestId, friendRequest.FacebookID, friendRequest.Name, false );
					iGUISmartPrefab_FriendsPanel.FriendModel[] requestsModel = Array.ConvertAll( requests, request =>
					                                                                             new iGUISmartPrefab_FriendsPanel.FriendModel( FBRequestsHelper.GetUserAvatarUrl( request.FacebookID, _avatarWidth, _avatarHeight ),
					                                                                                                                          request.UserId ) );			
					m_guiDirector.AddRequestedFriends( requestsModel );
					// The pending Facebook requests are closed only on success; on error they stay
					// open, so the same request can be offered again.
					FriendsManager.GetInstance().ClosePendingFBFriendRequestsFromUser( friendRequest.UserId );
					
					m_guiDirector.HideThrobber();
					m_guiDirector.HideFriendRequest( screen );
				},
				                                                 error =>
				                                                 {
					LOG.Warn( "Post Friend Request has failed: "+ error +"/"+ friendRequest.UserId );
					m_guiDirector.HideThrobber();
					m_guiDirector.HideFriendRequest( screen );
					m_guiDirector.m_messagesGUI.ShowFriendInvitingFailed();
				} );
			},
			(screen) =>
			{
				LOG.Debug( "Friend request declined: " + friendRequest.UserId + "/" + friendRequest.Name );
				FriendsManager.GetInstance().ClosePendingFBFriendRequestsFromUser( friendRequest.UserId );
				m_guiDirector.HideFriendRequest( screen );
			});
		}
	}
	
	private void AddRequestedFriend(string requestId, string fbUserID, string userName, bool isInvited)
	{
		LOG.InfoFormat("AddRequestedFriend, requestId {0}, fbUserID {1}, isInvited {2}", requestId, fbUserID, isInvited);
		
		// The session user id is the catalog's Facebook prefix followed by the Facebook id;
		// ShowFriendRemoveDialog strips the same prefix to go back.
		string userID = CatalogManager.Shared.ConstantsManager.GetStringConstant( "const.fb_prefix" ) + fbUserID;

		// The whole flow is wrapped in a delegate and run straight away at the end of the method,
		// so calling this method always posts the event once.
		Action addRequestedFriendAction = delegate()
		{
			LOG.Info("AddRequestedFriend, addRequestedFriendAction");
			UPFriendRequestEvent requestEvent = UserProfileManager.GetInstance().Friends.CreateFriendRequestEvent( requestId );
			UserSessionManager.GetInstance().PostCustomEvent( userID, requestEvent,
			                                                 result =>
			                                                 {
				LOG.InfoFormat("AddRequestedFriend, PostCustomEvent completed, userID {0}", userID);
				// The request is stored locally only after the server post succeeds, with the
				// caller's isInvited flag; each returned request is added to the panel and
				// reported to analytics.
				UPFriendRequest[] requests = UserProfileManager.GetInstance().Friends.AddFriendRequest( requestId, fbUserID, userName, isInvited );
				iGUISmartPrefab_FriendsPanel.FriendModel[] requestsModel = Array.ConvertAll( requests, request =>
				                                                                             new iGUISmartPrefab_FriendsPanel.FriendModel( FBRequestsHelper.GetUserAvatarUrl( request.FacebookID, _avatarWidth, _avatarHeight ),
				                                                                                                                          request.UserId ) );			
				m_guiDirector.AddRequestedFriends( requestsModel );
				Array.ForEach( requests, friendRequest =>
				{
					GameEventsManager.SharedInstance.OnFriendRequestWasSent( friendRequest );
				});
			},
			                                                 error =>
			                                                 {
				LOG.Warn( "Post Friend Request has failed: "+ error +"/"+ userID );
				// On failure nothing is stored locally and only the inviting-failed message is
				// shown.
				m_guiDirector.m_messagesGUI.ShowFriendInvitingFailed();
			} );
		};
		addRequestedFriendAction();
	}

	
	//---------------------
	
	private bool IsFriendsLimitExceed()
	{
		// Pending requests count toward the limit together with friends: with a limit of 20, 15
		// friends and 5 pending requests give 20, which counts as exceeded.
		return UserProfileManager.GetInstance().GetProfile().Profile.Friends.Objects.Length + 
			UserProfileManager.GetInstance().GetProfile().Profile.FriendRequests.Objects.Length >= 
			CatalogManager.Shared.ConstantsManager.GetIntConstant( "const.max_friends_count" );
	}
	
	/// <summary>
	/// Returns the shiners reward for the next new friend; callers read it before the friend is
	/// added, so Friends.Objects.Length is the count before adding.
	/// </summary>
	public static int GetShinersAmountForNewFriend()
	{
		UPProfile profile = UserProfileManager.GetInstance().GetProfile().Profile;
		
		// First friend gives *always* rewardShinersAmount
		int rewardShinersAmount = 0;
		if( profile.MaxFriendsCount == 1 )
		{
			// Unity's integer Random.Range excludes its upper bound, so this gives 1, 2 or 3.
			rewardShinersAmount = UnityEngine.Random.Range(1, 4);
		}
		else if( profile.MaxFriendsCount < ( 1 + profile.Friends.Objects.Length ) )
		{
			// The second factor is 0 or 1, so the result is 0, or 1 to 3, with about half the
			// draws giving nothing.
			rewardShinersAmount = UnityEngine.Random.Range(1, 4) * UnityEngine.Random.Range(0, 2);
		}
		
		return rewardShinersAmount;
	}
}
