/*
 * Groups the player's records by the friend who owns the buildings; the table is found by owner id
 * and starts with one record.
 */
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's own records in one friend's records buildings.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPMyRecordsTable : IUPIdentifiable
	{
		[JsonConstructor]
		private UPMyRecordsTable()
		{
		}

		public UPMyRecordsTable(string ownerId, UPMyRecord firstRecord)
		{
			OwnerId = ownerId;
			// The Records property initializer runs before this constructor body, so AddObject
			// always has a list to add to.
			Records.AddObject(firstRecord);
		}

		[JsonProperty("owner_id")] public string OwnerId { get; private set; }

		[JsonProperty("records")]
		public UPObjectsCollection<UPMyRecord> Records { get; private set; } = new UPObjectsCollection<UPMyRecord>();

		public string Identifier { get { return OwnerId; } }
	}
}
