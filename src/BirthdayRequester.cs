using System;
using System.Collections.Generic;
using log4net;

/// <summary>Asks Facebook for the player's birthday ("MM/dd/yyyy"), once per user while the game runs.</summary>
public class BirthdayRequester
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(BirthdayRequester));
	private static BirthdayRequester s_instance;
	private readonly HashSet<string> m_requestedUsers = new HashSet<string>();

	public static BirthdayRequester GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new BirthdayRequester();
		}
		return s_instance;
	}

	/// <summary>resultHandler gets the birthday; it is not called when the user has none set or the request fails.</summary>
	public void RequestBirthdayIfNeeded(string userId, Action<string> resultHandler)
	{
		if (!m_requestedUsers.Add(userId))
		{
			return;
		}
		FBRequestsHelper.instance.RequestProfileFields("me", null, new[] { "birthday" }, result => {
			object birthday;
			if (result.TryGetValue("birthday", out birthday) && birthday is string && !string.IsNullOrEmpty((string)birthday))
			{
				resultHandler((string)birthday);
			}
			else
			{
				LOG.Info("User fb birthday is not set");
			}
		}, error => {
			// A failed request may be asked again later.
			m_requestedUsers.Remove(userId);
			LOG.Warn("RequestBirthday failed: " + error);
		});
	}
}
