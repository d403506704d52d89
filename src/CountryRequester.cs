using System;
using System.Collections.Generic;
using log4net;

/// <summary>Asks Facebook for the player's country, the last part of the location's name, once per user while the game runs.</summary>
public class CountryRequester
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(CountryRequester));
	private static CountryRequester s_instance;
	private readonly HashSet<string> m_requestedUsers = new HashSet<string>();

	public static CountryRequester GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new CountryRequester();
		}
		return s_instance;
	}

	/// <summary>resultHandler gets the country name; it is not called when the location is not set or the request fails.</summary>
	public void RequestCountryIfNeeded(string userId, Action<string> resultHandler)
	{
		if (!m_requestedUsers.Add(userId))
		{
			return;
		}
		FBRequestsHelper.instance.RequestProfileFields("me", null, new[] { "location" }, result => {
			object location;
			Dictionary<string, object> locationTable = result.TryGetValue("location", out location) ? location as Dictionary<string, object> : null;
			object name;
			if (locationTable != null && locationTable.TryGetValue("name", out name) && name is string && !string.IsNullOrEmpty((string)name))
			{
				string[] parts = ((string)name).Split(',');
				resultHandler(parts[parts.Length - 1].Trim());
			}
			else
			{
				LOG.Info("User fb location is not set");
			}
		}, error => {
			m_requestedUsers.Remove(userId);
			LOG.Warn("RequestCountry failed: " + error);
		});
	}
}
