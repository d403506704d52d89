/*
 * Holds the lowest client and protocol versions the server allows, as strings.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetServerVersionResult
	{
		public string MinAllowedClientVersion { get; set; }
		public string MinAllowedProtocolVersion { get; set; }
	}
}
