/*
 * Wraps the withdrawal of a friend request, carrying only the user ID. Create fills a
 * FriendRequestRemove raw event with that ID and hands it to the constructor.
 */
using ZennoNix.Catalog;
using IxleNor.Common.Defenition;
using ZennoNix.UserProfile.JSONModel;
using IxleNor.Common;

namespace ZennoNix.UserProfile
{
	public class UPFriendRequestRemoveEvent : UPEvent
	{
		public UPFriendRequestRemoveEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			UserID = eventRaw.@params.user_id;
		}
		
		public static UPFriendRequestRemoveEvent Create(string userID)
		{
			JSONModel.JMEvent eventRaw = new JSONModel.JMEvent
			{
				type = (int) eEventsType.FriendRequestRemove,
				@params = new JMEventParams
				{
					user_id = userID,
				}
			};
			return new UPFriendRequestRemoveEvent(eventRaw);
		}

		/// <summary>
		/// Removes the catalog's "const.fb_prefix" constant from every place it occurs in UserID.
		/// </summary>
		public string FacebookID { get { return UserID.Replace(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), string.Empty); } }
		public string UserID{ get; private set; }
		
		public override string ToString ()
		{
			return base.ToString () + "/" + UserID;
		}
	}
}
