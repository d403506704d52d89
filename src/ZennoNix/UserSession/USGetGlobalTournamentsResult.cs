/*
 * Result of fetching global tournaments: the tournaments as profile objects.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGetGlobalTournamentsResult
	{
		public UPGlobalTournament[] Tournaments { get; set; }
	}
}
