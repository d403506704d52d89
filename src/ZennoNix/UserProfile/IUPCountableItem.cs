namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An item held as a count of pieces.
	/// </summary>
	public interface IUPCountableItem
	{
		int Amount { get; set; }
	}
}
