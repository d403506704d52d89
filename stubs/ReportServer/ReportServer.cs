// Stands in for the log-report server (an HTTPS script that stores the posted report).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ReportServer
{
	/// <summary>
	/// Takes a report posted to its script (subject, log, secret), keeps it as a file in the user data
	/// folder and answers with the secret; a wrong secret is refused.
	/// </summary>
	public static class ReportServer
	{
		public const string ScriptPath = "/reports/upload.php";
		public const string Secret = "7f3c9a51e2";
		public static string Folder { get { return Path.Combine(Application.persistentDataPath, "LogReports"); } }

		/// <summary>Set by a test: the server is down, so a post gets no answer, as with no network.</summary>
		public static bool Down;

		/// <summary>The reply to a request, or null when the address is not this server's (or it is down).</summary>
		public static string Answer(string url, WWWForm form)
		{
			if (Down || form == null || !url.EndsWith(ScriptPath, StringComparison.Ordinal)) return null;
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> field in form.m_fields) fields[field.Key] = field.Value;
			string subject, log, secret;
			fields.TryGetValue("subject", out subject);
			fields.TryGetValue("log", out log);
			fields.TryGetValue("secret", out secret);
			if (secret != Secret || string.IsNullOrEmpty(subject))
			{
				Console.WriteLine("[ReportServer] refused a report to " + url);
				return "Forbidden";
			}
			Directory.CreateDirectory(Folder);
			string file = Path.Combine(Folder, string.Join("_", subject.Split(Path.GetInvalidFileNameChars())) + ".log");
			File.WriteAllText(file, log ?? "");
			Console.WriteLine("[ReportServer] report " + subject + " stored in " + file);
			return Secret;
		}
	}
}
