/*
 * Shared login result: how the user logged in and their id, fixed at construction, plus settable
 * profile, profile version and initial events.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USBaseLoginResult
	{
		public enum LoginType
		{
			Guest,
			Facebook
		}

		public USBaseLoginResult(LoginType type, string userId)
		{
			Type = type;
			UserId = userId;
		}

		public LoginType Type { get; private set; }
		public string UserId { get; private set; }
		public UPUser Profile { get; set; }
		public UPVersion InitialProfileVersion { get; set; }
		public UPEvent[] InitialEvents { get; set; }
	}
}
