namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An item that can be equipped.
	/// </summary>
	public interface IUPEquippableItem
	{
	}
}
