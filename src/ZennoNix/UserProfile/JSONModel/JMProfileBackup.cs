using System;
using System.Collections.Generic;

namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// The local copy of a user's profile: its JSON, the time stamp of the last confirmed save and
	/// the ids of the events still to close with the next save.
	/// </summary>
	public class JMProfileBackup
	{
		public string profile;
		public string timeStamp;
		public List<string> eventsToClose = new List<string>();
	}
}
