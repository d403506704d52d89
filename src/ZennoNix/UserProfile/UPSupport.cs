using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned support item; it counters a fishing location's feature.
	/// </summary>
	public class UPSupport : UPBaseItem
	{
		public UPSupport(Support type) : base(type)
		{
		}

		public UPSupport(JMItem raw) : base(raw)
		{
		}
	}
}
