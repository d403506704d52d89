/*
 * Holds the array of promo events that a promos request returns.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGetPromosResult
	{
		public UPPromoEvent[] Promos { get; set; }
	}
}
