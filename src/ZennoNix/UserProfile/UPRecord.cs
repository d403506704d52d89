/*
 * Stores one entry of a records building's table: who set it, the result and when. It is keyed by
 * user id, so UPRecordsProperty can find and replace a player's entry.
 */
using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// One player's best result in a records building's table.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPRecord : IUPIdentifiable
	{
		[JsonConstructor]
		private UPRecord()
		{
		}

		public UPRecord(string userId, string userName, float result, DateTime timeStamp)
		{
			UserId = userId;
			UserName = userName;
			Result = result;
			TimeStamp = timeStamp;
		}

		[JsonProperty("user_id")] public string UserId { get; private set; }
		[JsonProperty("user_name")] public string UserName { get; private set; }
		[JsonProperty("result")] public float Result { get; set; }
		[JsonProperty("time")] public DateTime TimeStamp { get; set; }

		public string Identifier { get { return UserId; } }
	}
}
