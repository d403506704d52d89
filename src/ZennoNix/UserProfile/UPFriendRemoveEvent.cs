/*
 * Wraps a friend-removal event holding a user ID and name. It can be built from a raw event or
 * through Create, which makes a raw event of type FriendRemove and passes it to the same
 * constructor.
 */
using System;
using ZennoNix.UserProfile.JSONModel;
using IxleNor.Common;
using IxleNor.Common.Defenition;

namespace ZennoNix.UserProfile
{
	public class UPFriendRemoveEvent : UPEvent
	{
		public UPFriendRemoveEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			UserID = eventRaw.@params.user_id;
			UserName = eventRaw.@params.user_name;
		}
		
		public static UPFriendRemoveEvent Create(string userID, string userName)
		{
			JSONModel.JMEvent eventRaw = new JSONModel.JMEvent
			{
				type = (int) eEventsType.FriendRemove,
				@params = new JMEventParams
				{
					user_id = userID, user_name = userName
				}
			};
			return new UPFriendRemoveEvent(eventRaw);
		}

		/// <summary>
		/// Removes every occurrence of the catalog's "const.fb_prefix" constant from UserID,
		/// looking the constant up on each read; a null UserID throws.
		/// </summary>
		public string FacebookID { get { return UserID.Replace(Catalog.CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), String.Empty); } }
		
		public string UserID{ get; private set; }
		public string UserName{ get; private set; }

		public override string ToString ()
		{
			return base.ToString () + "/" + UserID + "/" + UserName;
		}
	}
}
