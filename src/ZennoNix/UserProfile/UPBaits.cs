using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// An owned pack of baits; each cast may lose one.
	/// </summary>
	public class UPBaits : UPBaseItem, IUPCountableItem, IUPEquippableItem
	{
		public UPBaits(Baits type) : base(type)
		{
		}

		public UPBaits(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }

		public FishSpeciesProbabilityWeights FishSpeciesProbabilityWeightMult { get { return ((Baits)BaseItemType).FishSpecies; } }
	}
}
