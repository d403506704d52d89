using System;
using UnityEngine;

/// <summary>
/// The server's clock: set once from the server at login, then advanced by the engine's clock.
/// </summary>
public static class MainTimer
{
	private static DateTime s_serverTime;
	private static float s_initTime;

	public static bool IsInitialized { get; private set; }

	public static void InitTimer(DateTime utcNow)
	{
		s_serverTime = utcNow;
		s_initTime = Time.time;
		IsInitialized = true;
	}

	/// <summary>
	/// Server time (UTC); the device's UTC time until the timer is set.
	/// </summary>
	public static DateTime Now
	{
		get
		{
			if (!IsInitialized)
			{
				return DateTime.UtcNow;
			}
			return s_serverTime.AddSeconds(Time.time - s_initTime);
		}
	}
}
