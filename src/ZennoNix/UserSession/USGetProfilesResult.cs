/*
 * Holds the array of user profiles that a get-profiles request returns.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGetProfilesResult
	{
		public UPUser[] Profiles { get; set; }
	}
}
