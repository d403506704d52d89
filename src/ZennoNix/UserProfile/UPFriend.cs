using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A neighbour: the friend's user id and name, with the level and attraction last seen.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPFriend : IUPIdentifiable
	{
		[JsonConstructor]
		private UPFriend()
		{
		}

		public UPFriend(UPUser user, bool isDefaultFriend)
		{
			UserId = user.UserId;
			Name = user.Profile.Name;
			Level = user.Profile.Level;
			Attraction = user.Profile.Attraction;
			m_isDefaultFriend = isDefaultFriend;
		}

		/// <summary>
		/// The game's own neighbour that every new profile starts with.
		/// </summary>
		public static UPFriend CreateStandardFriend()
		{
			return new UPFriend {
				UserId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_token"),
				Name = Localization.Translate("IDS_STANDARD_FRIEND_NAME"), Level = 1, m_isDefaultFriend = true
			};
		}

		[JsonProperty("user_id")] public string UserId { get; private set; }
		[JsonProperty("name")] public string Name { get; private set; }
		[JsonProperty("level")] public int Level { get; set; }
		[JsonProperty("attraction")] public int Attraction { get; set; }
		[JsonProperty("default")] private bool m_isDefaultFriend;

		public string Identifier { get { return UserId; } }

		public string FacebookID { get { return UserId.Replace(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"), ""); } }

		/// <summary>
		/// The game's own standard neighbour, whom every player has.
		/// </summary>
		public bool IsDefaultFriend()
		{
			return m_isDefaultFriend || UserId == CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_token");
		}

		public override string ToString()
		{
			return UserId + "/" + Name + "/" + Level;
		}
	}
}
