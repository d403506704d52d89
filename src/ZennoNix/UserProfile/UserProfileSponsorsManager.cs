/*
 * Appends a sponsor to the assigned Profile and saves it through the UserProfileManager singleton;
 * Profile must be set first.
 */
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	public class UserProfileSponsorsManager
	{
		public UserProfileSponsorsManager( UserProfileManager manager )
		{
		}
		
		public UPProfile Profile { get; set; }
		
		public void AddNewSponsor( Sponsor sponsor ) {
			Profile.Sponsors.AddObject( sponsor );
			GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
		}
}
	
}
