/*
 * An empty result type for posting a custom event; it carries no data.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USPostCustomEventResult
	{
	}
}
