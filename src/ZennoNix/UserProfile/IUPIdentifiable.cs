namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A profile object that a UPObjectsCollection finds by its identifier.
	/// </summary>
	public interface IUPIdentifiable
	{
		string Identifier { get; }
	}
}
