using System;
using IxleNor.Common;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A login of this user on some device; the newest one is the current session's.
	/// </summary>
	public class UPLoginEvent : UPEvent
	{
		public UPLoginEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			Time = string.IsNullOrEmpty(eventRaw.time) ? DateTime.MinValue : StringConverter.GetInstance().String2DateTime(eventRaw.time);
			DeviceId = eventRaw.@params.device_id;
		}

		public DateTime Time { get; private set; }
		public string DeviceId { get; private set; }

		public override string ToString()
		{
			return base.ToString() + "/" + Time + "/" + DeviceId;
		}
	}
}
