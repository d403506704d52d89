using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An item that spends charges.
	/// </summary>
	public interface IUPChargableItem
	{
		FishFinder ChargableType { get; }
		int Charge { get; set; }
	}
}
