using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The neighbour whose site the player is visiting, if any.
	/// </summary>
	public class FriendVisitingManager
	{
		private static readonly FriendVisitingManager s_instance = new FriendVisitingManager();

		public static FriendVisitingManager GetInstance()
		{
			return s_instance;
		}

		public UPUser FriendUser { get; private set; }

		public UPProfile FriendProfile { get { return FriendUser != null ? FriendUser.Profile : null; } }

		public bool IsVisiting { get { return FriendUser != null; } }

		/// <summary>
		/// The visited friend, or null when the player is on the home site.
		/// </summary>
		public void SetFriendProfile(UPUser friend)
		{
			FriendUser = friend;
		}

		public void Reset()
		{
			FriendUser = null;
		}

		/// <summary>
		/// Where a record competition in the friend's lake is fished: the lake's fishing location.
		/// </summary>
		public FishingLocation GenerateFishingLocationForLake(UPLake lake)
		{
			return lake.LakeDescription.FishingLocation;
		}
	}
}
