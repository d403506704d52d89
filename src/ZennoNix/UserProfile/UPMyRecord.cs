/*
 * Holds one of the player's results in another player's records building, keyed by the building's
 * uid, with each value mapped to a snake_case JSON field; the private constructor is used by
 * Newtonsoft.Json when reading.
 */
using System;
using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's own best result in a friend's records building.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPMyRecord : IUPIdentifiable
	{
		[JsonConstructor]
		private UPMyRecord()
		{
		}

		public UPMyRecord(string buildingUID, float result, DateTime timeStamp, int place, bool canCollect)
		{
			BuildingUID = buildingUID;
			Result = result;
			TimeStamp = timeStamp;
			Place = place;
			CanCollect = canCollect;
		}

		[JsonProperty("building_uid")] public string BuildingUID { get; private set; }
		[JsonProperty("result")] public float Result { get; set; }
		[JsonProperty("time")] public DateTime TimeStamp { get; set; }
		[JsonProperty("place")] public int Place { get; set; }
		[JsonProperty("can_collect")] public bool CanCollect { get; set; }

		/// <summary>
		/// Lets UPObjectsCollection look this record up by building uid; a lookup returns the first
		/// record with that uid.
		/// </summary>
		public string Identifier { get { return BuildingUID; } }

		public override string ToString()
		{
			return BuildingUID + "/" + Result + "/" + Place;
		}
	}
}
