using System;

/// <summary>
/// The local backup's profile belongs to another name than the server's copy of the same user.
/// </summary>
public class UserNameCollisionException : Exception
{
	public UserNameCollisionException(string backupName, string serverName)
		: base("UserNameCollisionException: backup profile name '" + backupName + "' differs from server profile name '" + serverName + "'")
	{
		BackupName = backupName;
		ServerName = serverName;
	}

	public string BackupName { get; private set; }
	public string ServerName { get; private set; }
}
