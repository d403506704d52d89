using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Owned chum, thrown in a fishing location to draw fish.
	/// </summary>
	public class UPFishFood : UPBaseItem, IUPCountableItem, IUPConsumableItem
	{
		public UPFishFood(FishFood type) : base(type)
		{
		}

		public UPFishFood(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }
	}
}
