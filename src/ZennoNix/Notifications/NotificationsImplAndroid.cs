/*
 * Implements notifications by calling static methods on an Android Java activity class. Check only
 * cancels notifications already shown and always returns false, so it never asks for rescheduling.
 * Schedule times are converted to strings before the call, and ClearBadge does nothing.
 */
using System;
using UnityEngine;
using IxleNor.Common;

namespace ZennoNix.Notifications
{
	public class NotificationsImplAndroid: INotificationsImpl
	{
		private AndroidJavaClass m_javaProxy;
		
		public NotificationsImplAndroid()
		{
			m_javaProxy = new AndroidJavaClass("com.brilarex.fishing.GameActivity");
		}
		
		public bool Check()
		{
			m_javaProxy.CallStatic("CancelShownNotifications");
			return false;
		}
		
		public void CancelAll()
		{
			m_javaProxy.CallStatic("CancelScheduledNotifications");
		}
		
		public void Schedule(DateTime at, string withText)
		{
			m_javaProxy.CallStatic("ScheduleNotification", StringConverter.GetInstance().DateTime2String(at), withText);
		}

		public void ClearBadge()
		{
		}
	}
}
