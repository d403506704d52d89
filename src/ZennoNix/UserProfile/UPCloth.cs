using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned piece of clothing; it raises the maximum stamina.
	/// </summary>
	public class UPCloth : UPBaseItem
	{
		public UPCloth(Cloth type) : base(type)
		{
		}

		public UPCloth(JMItem raw) : base(raw)
		{
		}
	}
}
