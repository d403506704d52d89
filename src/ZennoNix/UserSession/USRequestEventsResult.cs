/*
 * Holds the array of profile events that an events request returns.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USRequestEventsResult
	{
		public UPEvent[] Events { get; set; }
	}
}
