/*
 * Holds the time a server-time request returns, as one DateTime.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetServerTimeResult
	{
		public DateTime Time { get; set; }
	}
}
