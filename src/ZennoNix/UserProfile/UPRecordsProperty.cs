using System;
using System.Linq;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A records building's table: the best results set in it, best first, ten at most.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPRecordsProperty
	{
		public const int MAX_RECORDS = 10;

		[JsonConstructor]
		private UPRecordsProperty()
		{
		}

		public UPRecordsProperty(string buildingUID, DateTime startTime)
		{
			BuildingUID = buildingUID;
			LastTime = startTime;
		}

		[JsonProperty("building_uid")] public string BuildingUID { get; private set; }

		/// <summary>
		/// When the building's current competition started.
		/// </summary>
		[JsonProperty("last_time")] public DateTime LastTime { get; set; }

		[JsonProperty("records")]
		public UPObjectsCollection<UPRecord> Records { get; private set; } = new UPObjectsCollection<UPRecord>();

		/// <summary>
		/// Puts a player's result into the table when it beats the player's earlier one, then keeps
		/// the best ten in order. Returns whether the table changed.
		/// </summary>
		public bool SetRecord(UPRecord record)
		{
			UPRecord old = Records.GetObjectByIdentifier(record.UserId);
			if (old != null && old.Result >= record.Result)
			{
				return false;
			}
			if (old != null)
			{
				Records.RemoveObject(old);
			}
			UPRecord[] sorted = Records.Objects.Concat(new[] { record }).OrderByDescending(x => x.Result).Take(MAX_RECORDS).ToArray();
			Records.Clear();
			foreach (UPRecord r in sorted)
			{
				Records.AddObject(r);
			}
			return Records.IsObjectExists(record.UserId);
		}
	}
}
