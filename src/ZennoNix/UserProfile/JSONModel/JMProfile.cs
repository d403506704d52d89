namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// The profile JSON's header: the version of the profile format that wrote it.
	/// </summary>
	public class JMProfile
	{
		public const string CURRENT_FORMAT_VERSION = "1.3";

		public string format_version = CURRENT_FORMAT_VERSION;
	}
}
