/*
 * Holds whether the asked-about user exists, as one flag.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USIsUserExistResult
	{
		public bool IsExist { get; set; }
	}
}
