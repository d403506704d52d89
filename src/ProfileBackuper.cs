using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using ZennoNix.UserProfile.JSONModel;

/// <summary>
/// The local copy of each user's profile, kept in PlayerPrefs: the profile JSON, the time stamp of
/// the last save the server confirmed and the events still to close with the next save.
/// </summary>
public class ProfileBackuper
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ProfileBackuper));
	private const string IDS_KEY = "profile_backup_ids";
	private const string BACKUP_KEY = "profile_backup.";

	private static readonly ProfileBackuper s_instance = new ProfileBackuper();

	public static ProfileBackuper GetSharedInstance()
	{
		return s_instance;
	}

	/// <summary>
	/// Game times are UTC; the ticks are kept whole so that equal stamps stay equal.
	/// </summary>
	public static string TimeStampToString(DateTime time)
	{
		return time.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
	}

	public string[] GetSavedProfileIds()
	{
		string ids = PlayerPrefs.GetString(IDS_KEY, string.Empty);
		return ids.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
	}

	public bool IsProfileBackupExist(string userId)
	{
		return PlayerPrefs.HasKey(BACKUP_KEY + userId);
	}

	public JMProfileBackup LoadProfileBackup(string userId)
	{
		if (!IsProfileBackupExist(userId))
		{
			return null;
		}
		try
		{
			return JsonConvert.DeserializeObject<JMProfileBackup>(PlayerPrefs.GetString(BACKUP_KEY + userId));
		}
		catch (JsonException e)
		{
			LOG.Error("Broken profile backup of user " + userId + " is removed: " + e.Message);
			RemoveBackup(userId);
			return null;
		}
	}

	/// <summary>
	/// Events still waiting from an earlier backup are kept together with the new ones.
	/// </summary>
	public void SaveProfileBackup(string userId, string profile, DateTime timeStamp, string[] eventsToClose)
	{
		JMProfileBackup old = LoadProfileBackup(userId);
		JMProfileBackup backup = new JMProfileBackup { profile = profile, timeStamp = TimeStampToString(timeStamp) };
		if (old != null && old.eventsToClose != null)
		{
			backup.eventsToClose.AddRange(old.eventsToClose);
		}
		if (eventsToClose != null)
		{
			backup.eventsToClose.AddRange(eventsToClose.Where(x => !backup.eventsToClose.Contains(x)));
		}
		Store(userId, backup);
	}

	public void ClearEventsToCloseArray(string userId)
	{
		JMProfileBackup backup = LoadProfileBackup(userId);
		if (backup != null)
		{
			backup.eventsToClose.Clear();
			Store(userId, backup);
		}
	}

	public void UpdateSavedProfileTimestamp(string userId, DateTime timeStamp)
	{
		JMProfileBackup backup = LoadProfileBackup(userId);
		if (backup != null)
		{
			backup.timeStamp = TimeStampToString(timeStamp);
			Store(userId, backup);
		}
	}

	public void RemoveBackup(string userId)
	{
		PlayerPrefs.DeleteKey(BACKUP_KEY + userId);
		SetIds(GetSavedProfileIds().Where(x => x != userId));
		PlayerPrefs.Save();
	}

	private void Store(string userId, JMProfileBackup backup)
	{
		PlayerPrefs.SetString(BACKUP_KEY + userId, JsonConvert.SerializeObject(backup));
		List<string> ids = GetSavedProfileIds().ToList();
		if (!ids.Contains(userId))
		{
			ids.Add(userId);
			SetIds(ids);
		}
		PlayerPrefs.Save();
	}

	private static void SetIds(IEnumerable<string> ids)
	{
		PlayerPrefs.SetString(IDS_KEY, string.Join("\n", ids));
	}
}
