/*
 * Outcome of a guest profile upgrade: a status string, the profile, its initial version and
 * initial events.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGuestProfileUpgradeResult
	{
		public string Status { get; set; }
		public UPUser Profile { get; set; }
		public UPVersion InitialProfileVersion { get; set; }
		public UPEvent[] InitialEvents { get; set; }
	}
}
