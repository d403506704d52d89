namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An item that breaks and can be fixed.
	/// </summary>
	public interface IUPBrokenableItem
	{
		bool Broken { get; set; }
	}
}
