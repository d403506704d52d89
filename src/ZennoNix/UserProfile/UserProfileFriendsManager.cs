using System;
using System.Linq;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's neighbours and the neighbour requests sent, and the events to post about them.
	/// An answered event is closed by the save that records the answer.
	/// </summary>
	public class UserProfileFriendsManager
	{
		private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(UserProfileFriendsManager));

		private UserProfileManager m_manager;

		public UserProfileFriendsManager(UserProfileManager manager)
		{
			m_manager = manager;
		}

		public UPProfile Profile { get; set; }

		private string MyId { get { return m_manager.GetUserID(); } }

		#region events to post

		public UPFriendRequestEvent CreateFriendRequestEvent(string requestId)
		{
			return UPFriendRequestEvent.Create(MyId, Profile.Name, requestId);
		}

		public UPFriendResponseEvent CreateFriendResponseEvent(bool accepted, string requestId)
		{
			return UPFriendResponseEvent.Create(MyId, Profile.Name, accepted, requestId);
		}

		public UPFriendRequestRemoveEvent CreateFriendRequestRemoveEvent()
		{
			return UPFriendRequestRemoveEvent.Create(MyId);
		}

		public UPFriendRemoveEvent CreateFriendRemoveEvent()
		{
			return UPFriendRemoveEvent.Create(MyId, Profile.Name);
		}

		#endregion

		/// <summary>The standard friend's id (as visited) finds it under its token.</summary>
		public UPFriend GetFriendById(string userId)
		{
			return Profile.Friends.GetObjectByIdentifier(FriendsManager.GetFriendId(userId));
		}

		/// <summary>
		/// Records a request sent to a Facebook user; nothing is added for a user who already is a
		/// neighbour or has a request. Returns the requests added.
		/// </summary>
		public UPFriendRequest[] AddFriendRequest(string requestId, string fbUserId, string userName, bool isInvited)
		{
			string userId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix") + fbUserId;
			if (Profile.Friends.IsObjectExists(userId) || Profile.FriendRequests.IsObjectExists(userId))
			{
				LOG.Info("AddFriendRequest, already a neighbour or requested: " + userId);
				return new UPFriendRequest[0];
			}
			UPFriendRequest request = new UPFriendRequest(userId, userName, requestId, MainTimer.Now, isInvited);
			Profile.FriendRequests.AddObject(request);
			Profile.LastFriendActionTime = MainTimer.Now;
			m_manager.UpdateProfile();
			return new UPFriendRequest[] { request };
		}

		/// <summary>
		/// The requests of players invited through Facebook that a request from this user answers:
		/// the same user, or the invitation's request id.
		/// </summary>
		public UPFriendRequest[] FindInvitedFriendRequestEvent(string userId, string userName, string requestId)
		{
			return Profile.FriendRequests.Objects.Where(x => x.IsInvited
				&& (x.UserId == userId || (requestId != null && x.RequestId == requestId))).ToArray();
		}

		private UPFriendRequest[] RemoveRequestsTo(string userId)
		{
			UPFriendRequest[] removed = Profile.FriendRequests.Objects.Where(x => x.UserId == userId).ToArray();
			foreach (UPFriendRequest request in removed)
			{
				Profile.FriendRequests.RemoveObject(request);
			}
			return removed;
		}

		/// <summary>
		/// Makes the user a neighbour after a request was accepted (theirs or ours); the requests
		/// sent to them are dropped and returned, and the event is closed with the save.
		/// </summary>
		public UPFriend AddNewNeighbour(UPUser friendProfile, UPEvent friendEvent, string requestId, out UPFriendRequest[] removedRequests)
		{
			removedRequests = RemoveRequestsTo(friendProfile.UserId);
			UPFriend friend = GetFriendById(friendProfile.UserId);
			if (friend == null)
			{
				friend = new UPFriend(friendProfile, false);
				Profile.Friends.AddObject(friend);
			}
			Profile.MaxFriendsCount = Math.Max(Profile.MaxFriendsCount, Profile.Friends.Count);
			Profile.LastFriendActionTime = MainTimer.Now;
			LOG.Info("AddNewNeighbour: " + friend + ", request: " + requestId);
			m_manager.BeginUpdate();
			GameEventsManager.SharedInstance.OnHaveNewFriend();
			m_manager.UpdateProfile(new string[] { friendEvent.ID });
			m_manager.EndUpdate();
			return friend;
		}

		/// <summary>
		/// The user declined: the requests sent to them are dropped and returned.
		/// </summary>
		public UPFriendRequest[] DeclineFriendResponse(UPFriendResponseEvent friendEvent)
		{
			UPFriendRequest[] removed = RemoveRequestsTo(friendEvent.UserID);
			m_manager.UpdateProfile(new string[] { friendEvent.ID });
			return removed;
		}

		public void RemoveRequestedNeighbour(string userId)
		{
			RemoveRequestsTo(userId);
			m_manager.UpdateProfile();
		}

		public void RemoveNeighbour(string userId)
		{
			UPFriend friend = GetFriendById(userId);
			if (friend != null)
			{
				Profile.Friends.RemoveObject(friend);
				Profile.LastFriendActionTime = MainTimer.Now;
				m_manager.UpdateProfile();
			}
		}
	}
}
