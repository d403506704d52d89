/*
 * Wraps a friend request carrying the sender's ID and name plus a request ID. Create builds a
 * FriendRequest raw event, so events made locally and events parsed from the raw model both pass
 * through one constructor.
 */
using ZennoNix.Catalog;
using IxleNor.Common.Defenition;
using ZennoNix.UserProfile.JSONModel;
using IxleNor.Common;

namespace ZennoNix.UserProfile
{
	public class UPFriendRequestEvent : UPEvent
	{
		public UPFriendRequestEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			UserID = eventRaw.@params.user_id;
			UserName = eventRaw.@params.user_name;
			RequestId = eventRaw.@params.request_id;
		}
		
		public static UPFriendRequestEvent Create(string userID, string userName, string requestId)
		{
			JSONModel.JMEvent eventRaw = new JSONModel.JMEvent
			{
				type = (int) eEventsType.FriendRequest,
				@params = new JMEventParams
				{
					user_id = userID, user_name = userName, request_id = requestId
				}
			};
			return new UPFriendRequestEvent(eventRaw);
		}
		
		/// <summary>
		/// Looks up the "const.fb_prefix" constant on each read and removes it wherever it appears
		/// in UserID; a null UserID throws.
		/// </summary>
		public string FacebookID { get { return UserID.Replace(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), ""); } }
		public string UserID{ get; private set; }
		public string UserName{ get; private set; }
		public string RequestId { get; private set; }

		public override string ToString ()
		{
			return base.ToString () + "/" + UserID + "/" + UserName + "/" + RequestId;
		}
	}
}
