/*
 * Wraps an owned food item. Amount reads and writes the raw record directly, so a change to it
 * changes the JMItem returned by ItemRaw.
 */
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Owned food; it restores energy.
	/// </summary>
	public class UPFood : UPBaseItem, IUPCountableItem, IUPConsumableItem
	{
		public UPFood(Food type) : base(type)
		{
		}

		public UPFood(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }
	}
}
