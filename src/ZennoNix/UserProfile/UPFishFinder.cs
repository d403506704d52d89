using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned fish finder; each use spends a charge.
	/// </summary>
	public class UPFishFinder : UPBaseItem, IUPChargableItem, IUPEquippableItem
	{
		public UPFishFinder(FishFinder type) : base(type)
		{
		}

		public UPFishFinder(JMItem raw) : base(raw)
		{
		}

		public FishFinder ChargableType { get { return (FishFinder)BaseItemType; } }

		public int Charge { get { return ItemRaw.charge; } set { ItemRaw.charge = value; } }
	}
}
