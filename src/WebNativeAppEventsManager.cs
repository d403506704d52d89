/*
 * Receives strings passed to its handler methods and re-raises them as C# events: startup URL,
 * cookie, browser info and screen resizing. Each handler does nothing when no one has subscribed.
 * The resize handler ignores its string argument and raises a parameterless event.
 */
using System;
using log4net;
using UnityEngine;

public class WebNativeAppEventsManager : GameObjectGameSingleton<WebNativeAppEventsManager>
{	
	private static ILog LOG = LogManager.GetLogger(typeof(WebNativeAppEventsManager));
	
	public event Action<string> getAppStartupUrlEvent;

	public event Action<string> getCookieEvent;
	
	public event Action<string> getBrowserInfoEvent;
	
	public event Action screenResizingEvent;

	
	public WebNativeAppEventsManager()
	{
	}
	
	protected override void InitSingletonInstance()
	{	
	}

	void appStartupUrlCallback(string url)
	{
		if (getAppStartupUrlEvent != null)
		{
			getAppStartupUrlEvent(url);
		}
	}
	
	void getCookieCallback(string cookie)
	{
		if (getCookieEvent != null)
		{
			getCookieEvent(cookie);
		}
	}

	void getBrowserInfoCallback(string info)
	{
		if (getBrowserInfoEvent != null)
		{
			getBrowserInfoEvent(info);
		}
	}

	void onScreenResizingEvent(string empty)
	{
		LOG.Debug("onScreenResizingEvent");
		if (screenResizingEvent != null)
		{
			screenResizingEvent();
		}
	}
}
