using System;
using UnityEngine;

/// <summary>
/// What this device remembers of its logins, in PlayerPrefs: the device id that names its guest
/// user, and the kind and user of the last login, which the automatic login repeats.
/// </summary>
public class LocalAccountCredentials
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(LocalAccountCredentials));

	private const string DEVICE_ID_KEY = "lac.device_id";
	private const string LOGIN_TYPE_KEY = "lac.login_type";
	private const string LOGIN_USER_KEY = "lac.login_user";
	private const string LOGIN_NAME_KEY = "lac.login_name";

	public const string GUEST_LOGIN = "guest";
	public const string FB_LOGIN = "fb";

	private static LocalAccountCredentials s_instance;

	public static LocalAccountCredentials GetInstance()
	{
		if (s_instance == null)
			s_instance = new LocalAccountCredentials();
		return s_instance;
	}

	/// <summary>
	/// Null until the first guest login on this device.
	/// </summary>
	public string GetDeviceID()
	{
		return PlayerPrefs.HasKey(DEVICE_ID_KEY) ? PlayerPrefs.GetString(DEVICE_ID_KEY) : null;
	}

	public string GetOrCreateDeviceID()
	{
		string id = GetDeviceID();
		if (id == null)
		{
			id = Guid.NewGuid().ToString("N");
			LOG.Info("New device id: " + id);
			PlayerPrefs.SetString(DEVICE_ID_KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public string GetLoginType()
	{
		return PlayerPrefs.HasKey(LOGIN_TYPE_KEY) ? PlayerPrefs.GetString(LOGIN_TYPE_KEY) : null;
	}

	public string GetLoginUserId()
	{
		return PlayerPrefs.HasKey(LOGIN_USER_KEY) ? PlayerPrefs.GetString(LOGIN_USER_KEY) : null;
	}

	/// <summary>
	/// The name the user signed in with (Facebook), null for a guest.
	/// </summary>
	public string GetLoginName()
	{
		return PlayerPrefs.HasKey(LOGIN_NAME_KEY) ? PlayerPrefs.GetString(LOGIN_NAME_KEY) : null;
	}

	public void SaveLogin(string loginType, string userId, string name)
	{
		PlayerPrefs.SetString(LOGIN_TYPE_KEY, loginType);
		PlayerPrefs.SetString(LOGIN_USER_KEY, userId);
		if (name != null)
			PlayerPrefs.SetString(LOGIN_NAME_KEY, name);
		else
			PlayerPrefs.DeleteKey(LOGIN_NAME_KEY);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// After a logout the next start shows the login screen; the device id stays.
	/// </summary>
	public void ClearLogin()
	{
		PlayerPrefs.DeleteKey(LOGIN_TYPE_KEY);
		PlayerPrefs.DeleteKey(LOGIN_USER_KEY);
		PlayerPrefs.DeleteKey(LOGIN_NAME_KEY);
		PlayerPrefs.Save();
	}
}
