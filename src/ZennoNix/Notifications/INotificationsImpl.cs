using System;

namespace ZennoNix.Notifications
{
	/// <summary>
	/// A platform's local notifications. Check reports whether the schedule must be made again.
	/// </summary>
	public interface INotificationsImpl
	{
		bool Check();
		void CancelAll();
		void Schedule(DateTime at, string withText);
		void ClearBadge();
	}
}
