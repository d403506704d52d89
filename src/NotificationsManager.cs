using System;
using log4net;
using ZennoNix.Notifications;

public class NotificationsManager: GameObjectGameSingleton<NotificationsManager>
{	
	private static ILog LOG = LogManager.GetLogger(typeof(NotificationsManager));

	public enum NotificationEvent
	{
		FIRST_EVENT,
		ENERGY_RESTORED = FIRST_EVENT,
		STAMINA_RESTORED,
		LOTTERY_READY,
		EVENTS_COUNT
	}
	

	private static TimeSpan CheckPeriod = TimeSpan.FromMinutes(5);
	
	private string[] m_eventNames = new string[]{
			"IDS_NOTIFICATIONS_ENERGY_RESTORED",
			"IDS_NOTIFICATIONS_STAMINA_RESTORED",
			"IDS_NOTIFICATIONS_LOTTERY_READY"
		};
	
	private DateTime m_lastCheckDate = DateTime.Now - CheckPeriod;
	
	private DateTime[] m_eventsScheduledAt = new DateTime[(int)NotificationEvent.EVENTS_COUNT];

	private INotificationsImpl notificationsImpl = new NotificationsImplEmpty();
	
	public NotificationsManager()
	{
	}
	
	protected override void InitSingletonInstance()
	{
		notificationsImpl = new NotificationsImplEmpty();
	#if UNITY_ANDROID 
		#if UNITY_64
		notificationsImpl = new NotificationsImplEmpty();
		#else
		notificationsImpl = new NotificationsImplAndroid();
		#endif
		notificationsImpl.ClearBadge();
	#endif
	}
	

	void Update()
	{
		#if (UNITY_ANDROID || UNITY_IPHONE) && !UNITY_64 
		if (m_lastCheckDate + CheckPeriod < DateTime.Now)
		{
			m_lastCheckDate = DateTime.Now;
			
			if (notificationsImpl.Check())
			{
				RescheduleNotifications();	
			}
			
			LOG.Debug("Checking notifications");
		}
		#endif
	}

	
	void OnApplicationPause(bool pause)
	{
		notificationsImpl.ClearBadge();
		
		ZennoNix.GameEventsManager.SharedInstance.OnApplicationPause(pause);
	}

	void OnApplicationFocus(bool hasFocus)
	{
		notificationsImpl.ClearBadge();
	}

	
	void OnApplicationQuit()
	{
		notificationsImpl.ClearBadge();
	}
	
	
	
	public void ScheduleEventAt(NotificationEvent notifEvent, DateTime at)
	{
		LOG.Debug("Scheduling notification at "+at.ToString()+" of type "+notifEvent.ToString());
		m_eventsScheduledAt[(int)notifEvent] = at;
	
		RescheduleNotifications();
	}
	
	private void RescheduleNotifications()
	{	
		notificationsImpl.CancelAll();
		
		for (int i=0; i<m_eventsScheduledAt.Length; ++i)
		{	
			if (m_eventsScheduledAt[i].CompareTo(DateTime.Now) == 1)
			{
				notificationsImpl.Schedule(m_eventsScheduledAt[i], ZennoNix.Localization.Translate(m_eventNames[i]));
			}
		}
	}
}
