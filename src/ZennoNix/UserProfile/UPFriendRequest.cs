/*
 * Holds one outgoing neighbour request, keyed by the target's user id. Every property is set once,
 * by the constructor or by Json.NET, and is only read afterwards.
 */
using System;
using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A neighbour request sent to a user and not answered yet.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPFriendRequest : IUPIdentifiable
	{
		[JsonConstructor]
		private UPFriendRequest()
		{
		}

		/// <summary>
		/// Time is stored as given, with no time zone conversion.
		/// </summary>
		public UPFriendRequest(string userId, string name, string requestId, DateTime time, bool isInvited)
		{
			UserId = userId;
			Name = name;
			RequestId = requestId;
			Time = time;
			IsInvited = isInvited;
		}

		[JsonProperty("user_id")] public string UserId { get; private set; }
		[JsonProperty("name")] public string Name { get; private set; }
		[JsonProperty("request_id")] public string RequestId { get; private set; }
		[JsonProperty("time")] public DateTime Time { get; private set; }
		[JsonProperty("invited")] public bool IsInvited { get; private set; }

		public string Identifier { get { return UserId; } }

		/// <summary>
		/// Every occurrence of the prefix constant is removed from the user id, and an id without
		/// the prefix comes back unchanged. A null UserId throws.
		/// </summary>
		public string FacebookID { get { return UserId.Replace(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), ""); } }

		public override string ToString()
		{
			return UserId + "/" + Name + "/" + RequestId + "/" + IsInvited;
		}
	}
}
