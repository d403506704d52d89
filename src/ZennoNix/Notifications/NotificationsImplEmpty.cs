/*
 * No-op notifications: scheduling, cancelling and badge clearing do nothing, and Check returns
 * false, so it never asks for rescheduling.
 */
using System;

namespace ZennoNix.Notifications
{
	public class NotificationsImplEmpty: INotificationsImpl
	{
		#region implemented abstract members of NotificationsImpl
		public bool Check()
		{
			return false;
		}

		public void CancelAll()
		{
		}

		public void Schedule(DateTime at, string withText)
		{
		}

		public void ClearBadge()
		{
		}
		#endregion
	}
}
