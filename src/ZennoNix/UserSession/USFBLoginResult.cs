/*
 * Result of a Facebook login: the base login result plus the Facebook name.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USFBLoginResult : USBaseLoginResult
	{
		public USFBLoginResult(LoginType type, string userId, string nameFromFB) : base(type, userId)
		{
			NameFromFB = nameFromFB;
		}

		public string NameFromFB { get; private set; }
	}
}
