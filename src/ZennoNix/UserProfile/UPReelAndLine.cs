using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned reel and line; it breaks under a too strong fish.
	/// </summary>
	public class UPReelAndLine : UPBaseItem, IUPBrokenableItem, IUPEquippableItem
	{
		public UPReelAndLine(ReelAndLine type) : base(type)
		{
		}

		public UPReelAndLine(JMItem raw) : base(raw)
		{
		}

		public bool Broken { get { return ItemRaw.broken; } set { ItemRaw.broken = value; } }

		public float Strenght { get { return ((ReelAndLine)BaseItemType).XmlModel.Strenght; } }
	}
}
