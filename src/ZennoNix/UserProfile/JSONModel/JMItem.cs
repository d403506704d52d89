namespace ZennoNix.UserProfile.JSONModel
{
	/// <summary>
	/// An owned item as the profile JSON stores it: the catalog id, the item's own uid and its state.
	/// </summary>
	public class JMItem
	{
		public string id;
		public string uid;
		public int amount;
		public bool broken;
		public int charge;
	}
}
