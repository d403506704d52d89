namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An item that is used up.
	/// </summary>
	public interface IUPConsumableItem
	{
	}
}
