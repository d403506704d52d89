using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned drink; it restores stamina.
	/// </summary>
	public class UPDrink : UPBaseItem, IUPCountableItem, IUPConsumableItem
	{
		public UPDrink(Drink type) : base(type)
		{
		}

		public UPDrink(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }
	}
}
