using Newtonsoft.Json;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A user of the server: the id and the profile.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPUser
	{
		[JsonConstructor]
		private UPUser()
		{
		}

		/// <summary>
		/// A user with a new level-1 profile.
		/// </summary>
		public UPUser(string userId)
		{
			UserId = userId;
			Profile = UPProfile.CreateNew();
		}

		[JsonProperty("user_id")] public string UserId { get; set; }
		[JsonProperty("profile")] public UPProfile Profile { get; private set; }
		[JsonProperty("is_cheater")] public bool IsCheater { get; set; }

		public void UpdateProfile(UPProfile profile)
		{
			Profile = profile;
		}

		public override string ToString()
		{
			return UserId + "/" + Profile;
		}
	}
}
