using System;

namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// An event as the server sends it: its id, its kind (eEventsType as int), the sender and the
	/// addressee, the posting time (ISO, UTC) and the kind's parameters.
	/// </summary>
	public class JMEvent
	{
		public string id;
		public int type;
		public string from_user;
		public string to_user;
		public string time;
		public JMEventParams @params;
	}
}
