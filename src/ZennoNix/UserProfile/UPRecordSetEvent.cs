using System;
using IxleNor.Common;
using IxleNor.Common.Defenition;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Tells a records building's owner that a player set a new record in it.
	/// </summary>
	public class UPRecordSetEvent : UPEvent
	{
		/// <summary>
		/// Reads the record fields from the raw event's params.
		/// </summary>
		public UPRecordSetEvent(JMEvent eventRaw) : base(eventRaw)
		{
			OwnerId = eventRaw.@params.owner_id;
			BuildingId = eventRaw.@params.building_id;
			UserId = eventRaw.@params.user_id;
			UserName = eventRaw.@params.user_name;
			// A missing weight gives a result of 0.
			Result = eventRaw.@params.weight ?? 0f;
			// An empty or missing time gives DateTime.MinValue; otherwise StringConverter parses
			// the text.
			TimeStamp = string.IsNullOrEmpty(eventRaw.@params.time) ? DateTime.MinValue : StringConverter.GetInstance().String2DateTime(eventRaw.@params.time);
		}

		/// <summary>
		/// Builds a raw record-set event sent from the player to the owner, with the time written
		/// in invariant culture. It then runs the reading constructor on that event, so both ways
		/// give the same fields.
		/// </summary>
		public UPRecordSetEvent(string ownerId, string buildingId, string userId, string userName, float result, DateTime timeStamp)
			: this(new JMEvent {
				type = (int)eEventsType.RecordSet, to_user = ownerId, from_user = userId,
				@params = new JMEventParams {
					owner_id = ownerId, building_id = buildingId, user_id = userId, user_name = userName, weight = result,
					time = timeStamp.ToString(StringConverter.ISODateFormatter, System.Globalization.CultureInfo.InvariantCulture)
				}
			})
		{
			// Replaces the time parsed back from text with the exact value passed in.
			TimeStamp = timeStamp;
		}

		public string OwnerId { get; private set; }
		public string BuildingId { get; private set; }
		public string UserId { get; private set; }
		public string UserName { get; private set; }
		public float Result { get; private set; }
		public DateTime TimeStamp { get; private set; }

		public override string ToString()
		{
			return base.ToString() + "/" + OwnerId + "/" + BuildingId + "/" + UserName + "/" + Result;
		}
	}
}
