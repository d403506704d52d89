namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The purchases part of the profile. UserProfileManager.AddPurchasedProduct credits a product
	/// and reports it bought only once the server has stored the profile with it.
	/// </summary>
	public class UserProfileIAPManager
	{
		public UserProfileIAPManager(UserProfileManager manager)
		{
		}

		public UPProfile Profile { get; set; }
	}
}
