/*
 * Wraps a raw chat event, copying its message and converting its time string to a DateTime through
 * StringConverter; ToString adds both to the base text.
 */
using System;
using IxleNor.Common;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// user profile event wrapper for chat
	/// </summary>
	public class UPChatMessageEvent : UPEvent {
		
		public UPChatMessageEvent(JSONModel.JMEvent eventRaw):base(eventRaw) {
			Message = eventRaw.@params.message;
			Time = StringConverter.GetInstance ().String2DateTime(eventRaw.@params.time);
		}

		public DateTime Time { get; private set; }
		public string Message { get; private set; }
		
		public override string ToString ()
		{
			return base.ToString () + "/" + Message + "/" + Time;
		}
	}
}
