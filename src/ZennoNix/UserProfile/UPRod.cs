using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned rod; it breaks under a too strong fish.
	/// </summary>
	public class UPRod : UPBaseItem, IUPBrokenableItem, IUPEquippableItem
	{
		public UPRod(Rod type, bool broken) : base(type)
		{
			Broken = broken;
		}

		public UPRod(JMItem raw) : base(raw)
		{
		}

		public bool Broken { get { return ItemRaw.broken; } set { ItemRaw.broken = value; } }

		public float Power { get { return ((Rod)BaseItemType).XmlModel.Power; } }

		public virtual float Length { get { return ((Rod)BaseItemType).XmlModel.Length; } }
	}
}
