/*
 * Holds the array of what's-new events that the request returns.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGetWhatsNewResult
	{
		public UPWhatsNewEvent[] News { get; set; }
	}
}
