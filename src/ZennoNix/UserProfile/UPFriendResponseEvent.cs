/*
 * Wraps an answer to a friend request: the user's ID and name, whether the request was accepted,
 * and the request ID that ties the answer back to its request. Create builds a FriendResponse raw
 * event so local answers take the same path as parsed ones.
 */
using ZennoNix.Catalog;
using IxleNor.Common.Defenition;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	public class UPFriendResponseEvent : UPEvent
	{
		public UPFriendResponseEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			UserID = eventRaw.@params.user_id;
			UserName = eventRaw.@params.user_name;
			// Casting the nullable accepted flag throws when the raw event lacks it, but Create
			// always sets it.
			Accepted = (bool)eventRaw.@params.accepted;
			RequestId = eventRaw.@params.request_id;
		}
		
		public static UPFriendResponseEvent Create(string userID, string userName, bool isAccepted, string requestId)
		{
			JSONModel.JMEvent eventRaw = new JSONModel.JMEvent
			{
				type = (int) eEventsType.FriendResponse,
				@params = new JMEventParams
				{
					user_id = userID, user_name = userName, accepted = isAccepted, request_id = requestId
				}
			};
			return new UPFriendResponseEvent(eventRaw);
		}
		
		/// <summary>
		/// Removes the "const.fb_prefix" constant from UserID on each read.
		/// </summary>
		public string FacebookID { get { return UserID.Replace(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), ""); } }
		public string UserID{ get; private set; }
		public string UserName{ get; private set; }
		public bool Accepted{ get; private set; }
		public string RequestId { get; private set; }

		public override string ToString ()
		{
			return base.ToString () + "/" + UserID + "/" + UserName + "/" + Accepted + "/" + RequestId;
		}
	}
}
