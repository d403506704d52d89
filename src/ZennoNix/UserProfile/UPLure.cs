/*
 * Wraps a lure item's raw JSON data: Amount reads and writes the raw amount field, and the species
 * weight multipliers come from the catalog Lure the item was made from.
 */
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Owned lures; each cast may lose one.
	/// </summary>
	public class UPLure : UPBaseItem, IUPCountableItem, IUPEquippableItem
	{
		public UPLure(Lure type) : base(type)
		{
		}

		public UPLure(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }

		public FishSpeciesProbabilityWeights FishSpeciesProbabilityWeightMult { get { return ((Lure)BaseItemType).FishSpecies; } }
	}
}
