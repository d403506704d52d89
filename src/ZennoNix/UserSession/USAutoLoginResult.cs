/*
 * Result of an automatic login: the base login result plus the name taken from Facebook.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USAutoLoginResult : USBaseLoginResult
	{
		public USAutoLoginResult(LoginType type, string userId, string nameFromFB) : base(type, userId)
		{
			NameFromFB = nameFromFB;
		}

		public string NameFromFB { get; private set; }
	}
}
