using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Found loot of one kind and how many pieces of it the player holds.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPLoot : IUPIdentifiable, IUPCountableItem
	{
		[JsonConstructor]
		private UPLoot()
		{
		}

		public UPLoot(Loot loot)
		{
			m_loot = loot.XmlModel.id;
			Count = 1;
		}

		[JsonProperty("loot")] private string m_loot;
		[JsonProperty("count")] public int Count { get; set; }

		public int Amount { get { return Count; } set { Count = value; } }

		public Loot LootItem { get { return UPCatalogRefs.Get<Loot>(m_loot); } }

		public string Identifier { get { return m_loot; } }

		public override string ToString()
		{
			return m_loot + "/" + Count;
		}
	}
}
