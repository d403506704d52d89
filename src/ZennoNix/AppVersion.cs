using UnityEngine;

namespace ZennoNix
{
	/// <summary>
	/// The client's version: the bundle version the server's minimum is compared with, the
	/// protocol version, and the revision that keys cached bundles and the "what's new" check.
	/// </summary>
	public class AppVersion
	{
		private const string LAST_VERSION_KEY = "lastAppVersion";

		public static readonly int[] BundleVersion = { 1, 4, 0 };
		public const int ProtocolVersion = 3;

		private static AppVersion s_instance;

		public static string BundleVersionAsString
		{
			get { return string.Join(".", BundleVersion); }
		}

		public static AppVersion SharedInstance
		{
			get { return s_instance ?? (s_instance = new AppVersion()); }
		}

		public int RevisionVersion
		{
			get { return 120; }
		}

		public string FullRevisionVersion
		{
			get { return BundleVersionAsString + "." + RevisionVersion; }
		}

		/// <summary>
		/// True when this version differs from the one stored by WriteCurrentVersion.
		/// </summary>
		public bool IsNewAppVersion()
		{
			return !PlayerPrefs.GetString(LAST_VERSION_KEY, string.Empty).Equals(FullRevisionVersion);
		}

		public void WriteCurrentVersion()
		{
			PlayerPrefs.SetString(LAST_VERSION_KEY, FullRevisionVersion);
			PlayerPrefs.Save();
		}
	}
}
