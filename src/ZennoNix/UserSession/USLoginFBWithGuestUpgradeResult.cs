/*
 * A login result always of type Facebook for the given user id, adding the name from Facebook and
 * whether a guest was upgraded. Both are set once in the constructor.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USLoginFBWithGuestUpgradeResult : USBaseLoginResult
	{
		public USLoginFBWithGuestUpgradeResult(string userId, string nameFromFB, bool isGuestUpgraded) : base(LoginType.Facebook, userId)
		{
			NameFromFB = nameFromFB;
			IsGuestUpgraded = isGuestUpgraded;
		}

		public string NameFromFB { get; private set; }
		public bool IsGuestUpgraded { get; private set; }
	}
}
