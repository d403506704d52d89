using Newtonsoft.Json;
using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// A stock of fish of one species, kept in the inventory to sell or to put into a lake.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class UPLargeStockOfFishes : IUPIdentifiable
	{
		[JsonConstructor]
		private UPLargeStockOfFishes()
		{
		}

		public UPLargeStockOfFishes(FishSpecies species)
		{
			m_species = species.XmlModel.id;
			Count = 1;
		}

		[JsonProperty("species")] private string m_species;
		[JsonProperty("count")] public int Count { get; set; }

		public FishSpecies Species { get { return UPCatalogRefs.Get<FishSpecies>(m_species); } }

		public string Identifier { get { return m_species; } }

		public override string ToString()
		{
			return m_species + "/" + Count;
		}
	}
}
