using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned means of transport.
	/// </summary>
	public class UPTransport : UPBaseItem
	{
		public UPTransport(Transport type) : base(type)
		{
		}

		public UPTransport(JMItem raw) : base(raw)
		{
		}
	}
}
